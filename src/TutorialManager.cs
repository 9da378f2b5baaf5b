/*
 * Runs the in-game tutorials on top of TDTK events and PlayerPrefs. Init chooses a branch from
 * tutScene. A map scene whose PlayerPrefs flag is unset gets a one-off intro coroutine plus wave
 * and game-over handlers. The Menu scene resumes the saved TutStep. TDTK events and the static
 * entry points (OnButtonClick, OnViewMapSelect, OnMapConfirm, OnStartDragBuildTower) go to
 * delegate slots that the current step fills or clears, so only the handler installed last reacts.
 * Menu walkthroughs are chains of TutStepAction nodes run by RunTutActionStepRoutine. Winning a
 * map sets its done flag and may advance the saved step or open a reward window.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TDTK;

/// <summary>
/// One instance per scene, published through the static instance field. Static delegate slots let
/// other UI code call in without holding a reference.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Init switches on this value. Other matches no case, so Init deactivates the object for it.
    /// </summary>
    public enum TutScene
    {
        Other,
        Menu,
        M1,
        M2,
        M3,
        M4,
        M5,
        M6,
        M7,
        M3Bonus,
    }
    
    /// <summary>
    /// Stored as an int under PrefsKeyTutStep, so the order of members decides what a saved game
    /// resumes. M1 is 0, which is also what GetInt returns when the key is absent, so a fresh
    /// install starts at M1.
    /// </summary>
    public enum TutStep
    {
        M1,
        Upgrade1,
        Upgrade2,
        M2,
        M3,
        M4,
        None,
    }

    /// <summary>
    /// One node in a chain of menu tutorial steps. RunTutActionStepRoutine runs actionPreShow,
    /// waits preShowDelay, then runs actionShow and waits for a click. The click runs actionClick,
    /// and after delayToNext the chain moves on to nextStepAction.
    /// </summary>
    private class TutStepAction
    {
        /// <summary>
        /// Optional. When it is null, no preShowDelay wait happens at all.
        /// </summary>
        public System.Action actionPreShow;
        public float preShowDelay = 0f;
        public System.Action actionShow;

        public System.Action actionClick;
        /// <summary>
        /// Filled by CloneObjectToTutorialCanvas with the original object's Image. That image is
        /// disabled while the clone sits over it and enabled again by ShowActionStepRootObjImg on
        /// click.
        /// </summary>
        public Image rootObjImg;
        
        /// <summary>
        /// Seconds waited in ChangeTutActionStepRoutine before starting nextStepAction. A null
        /// nextStepAction ends the chain.
        /// </summary>
        public float delayToNext;
        public TutStepAction nextStepAction;

        /// <summary>
        /// True means the step listens on a real Button returned by getTargetButton. False means it
        /// waits for the static OnButtonClick instead.
        /// </summary>
        public bool isNotLockOneClick = false;
        /// <summary>
        /// Called once, when the listener is first attached. It must return a non-null Button,
        /// because AddListener is called on its result without a check.
        /// </summary>
        public System.Func<Button> getTargetButton;
        /// <summary>
        /// Remembered so that RemoveEventFromTargetButton can detach onTargetBtnClick from the same
        /// button it was added to.
        /// </summary>
        public Button targetButton;
        public UnityEngine.Events.UnityAction onTargetBtnClick;
        /// <summary>
        /// Stops a rerun of the same step from attaching a second listener.
        /// RemoveEventFromTargetButton sets it back to false.
        /// </summary>
        public bool isAddEventToTargetButton = false;
    }
    

    /// <summary>
    /// Each map key holds 1 once that map's tutorial has been won. A missing key reads as 0, which
    /// means not done, so the map's tutorial plays.
    /// </summary>
    public const string PrefsKeyTutMap1 = "Tut.M1.v1"; 
    public const string PrefsKeyTutMap2 = "Tut.M2.v1";
    public const string PrefsKeyTutMap3 = "Tut.M3.v1";
    public const string PrefsKeyTutMap4 = "Tut.M4.v1";
    public const string PrefsKeyTutMap5 = "Tut.M5.v1";
    public const string PrefsKeyTutMap6 = "Tut.M6.v1";
    public const string PrefsKeyTutMap7 = "Tut.M7.v1";
    public const string PrefsKeyTutMap3Bonus = "Tut.M3Bonus.v1";

    public const string PrefsKeyTutStep = "Tut.Step.v1";
    
    /// <summary>
    /// Compared against BuildManager.availableTowerIDList entries and UnitTower.prefabID.
    /// </summary>
    public const int towerIdGatling = 18;
    public const int towerIdWarden = 21;
    public const int towerIdCannon = 1;

    /// <summary>
    /// Inspector switch. Once any instance with it set reaches Start, the static copy stays true,
    /// because nothing in this class sets it back to false.
    /// </summary>
    public bool isLockTutorial = false;
    public static bool _isLockTutorial = false;
    
    public TutScene tutScene;

    /// <summary>
    /// Assigned in Start, so the instance that started most recently is the one the static methods
    /// use.
    /// </summary>
    public static TutorialManager instance;

    public TutWindow tutWindow;
    public TutWindow tutWindowBuildDrag;
    public TutWindowMonster tutWindowMonster;
    public TutTooltip tutTooltip;

    public TutDarkCover tutDarkBG;

    public GameObject hightLightFX;
    
    public RawImage hightLightOutlineTutCanvas;
    public RawImage hightLightOutlineNormalCanvas;
    /// <summary>
    /// Points at one of the two outline images. Init and the upgrade chains use the tutorial-canvas
    /// image, and PlayMap2 uses the normal-canvas image. The outline is reparented next to whatever
    /// it highlights.
    /// </summary>
    private RawImage _hightLightOutline;

    public Canvas tutCanvas;

    public GameObject mapIcon;

    public TutCreepInfo tutCreepInfo;
    public Texture2D[] tutResources;
    /// <summary>
    /// Index of the next image in tutResources. It advances by one each time an image-bearing
    /// window or tooltip is shown, and Init resets it to 0. So the inspector array must list a
    /// scene's images in the order they appear.
    /// </summary>
    private int resourcesCount = 0;

    public CreepMapDataBlock[] creepsData;

    public bool isTestGameOverWin;

    /// <summary>
    /// Given to every clone made by CloneObjectToTutorialCanvas.
    /// </summary>
    private string _cloneObjectName = "Tut.Clone.Object";

    /// <summary>
    /// A single list reused by GetTowerBuildCost. Every call clears it and returns the same
    /// instance.
    /// </summary>
    private List<int> _rscGain = new List<int>();

    private string textDragOutGatling = "Defense the Base! <b>Drag out</b> some <material=\"orbitron-light SDF Red\">Machine guns</material>!";

    /// <summary>
    /// Static because OnButtonClick is static. It is filled only while a one-click step is waiting,
    /// and cleared by that step's own handler or by HideAllTut.
    /// </summary>
    private static System.Action _onButtonClick;
    private GameObject _curCloneObject;

    /// <summary>
    /// Per-map handler slots filled by Init and called from the TDTK event handlers below. A null
    /// slot makes that event a no-op.
    /// </summary>
    private System.Action<int> _onNewWave;
    private System.Action<bool> _onGameOver;
    private System.Action<UnitTower> _onTowerBuilt;
    private static System.Action _onViewMapSelect;
    private static System.Action<int> _onViewMapConfirm;
    private static System.Action<UnitTower> _onStartDrag;

    /// <summary>
    /// Closes every tutorial window, the dark cover and the highlight FX, and empties every handler
    /// slot. Without this, closures from the previous run would still fire after a restart.
    /// </summary>
    private void HideAllTut()
    {
        if (tutWindow != null)
        {
            tutWindow.Hide();
        }
        if (tutWindowBuildDrag != null)
        {
            tutWindowBuildDrag.Hide();
        }
        if (tutWindowMonster != null)
        {
            tutWindowMonster.Hide();
        }

        if (tutTooltip != null)
        {
            tutTooltip.CloseImmediately();
        }

        if (tutDarkBG != null)
        {
            tutDarkBG.gameObject.SetActive(false);
        }

        if (hightLightFX != null)
        {
            hightLightFX.gameObject.SetActive(false);
        }

        _onButtonClick = null;
        _onGameOver = null;
        _onNewWave = null;
        _onStartDrag = null;
        _onTowerBuilt = null;
        _onViewMapConfirm = null;
        _onViewMapSelect = null;
    }
    
    /// <summary>
    /// The lock check runs before Init so that a locked tutorial never installs handlers.
    /// Deactivating the object also triggers OnDisable, which unsubscribes from the TDTK events.
    /// </summary>
    private void Start()
    {
        instance = this;

        if (isLockTutorial)
        {
            _isLockTutorial = true;
        }

        if (_isLockTutorial)
        {
            gameObject.SetActive(false);
            return;
        }
        
        // Start calls Init only for non-Menu scenes, and OnRestartLevel skips Menu as well.
        if (tutScene != TutScene.Menu)
        {
            Init();
        }


    }

    /// <summary>
    /// Called on level restart. It returns early when the object is inactive, which is the case
    /// after Init found the map's tutorial already done.
    /// </summary>
    public static void OnRestartLevel()
    {
        if (instance == null)
        {
            return;
        }
        
        if (!instance.gameObject.activeInHierarchy)
        {
            return;
        }
        
        // Stopping coroutines first keeps a pending intro routine or reward wait from the previous
        // run from showing over the restarted level. HideAllTut then clears old handlers before
        // Init installs fresh ones.
        instance.StopAllCoroutines();
        if (instance.tutScene != TutScene.Menu)
        {
            instance.HideAllTut();
            instance.Init();
        }
    }
    
    /// <summary>
    /// Chooses and starts the tutorial for tutScene. A map case runs only while its done flag is
    /// unset, and it starts that map's routine and assigns the matching wave and game-over
    /// handlers. When nothing starts, the object is deactivated.
    /// </summary>
    public void Init()
    {
        if (_isLockTutorial)
        {
            return;
        }
        
        // Restarting the scene's image sequence from the first entry of tutResources.
        resourcesCount = 0;
        
        bool isHaveTut = false;
        _hightLightOutline = hightLightOutlineTutCanvas;
        HideHightLightFX();
        switch (tutScene)
        {
            case TutScene.Menu:
                // For the menu, the saved step decides which chain runs. PlayTutorialStep returns
                // false for None or any unknown value.
                isHaveTut = PlayTutorialStep(GetCurrentTutStep());
                break;

            case TutScene.M1:
                if (!IsDoneTutorial(PrefsKeyTutMap1))
                {
                    StartCoroutine(TutMap1Routine());
                    _onNewWave = OnMap1NewWave;
                    _onGameOver = OnMap1GameOver;
                    isHaveTut = true;
                }
                break;
            
            case TutScene.M2:
                if (!IsDoneTutorial(PrefsKeyTutMap2))
                {
                    StartCoroutine(TutMap2Routine());
                    _onNewWave = OnMap2NewWave;
                    _onGameOver = OnMap2GameOver;
                    isHaveTut = true;
                }
                break;

            case TutScene.M3:
                if (!IsDoneTutorial(PrefsKeyTutMap3))
                {
                    StartCoroutine(TutMap3Routine());
                    _onNewWave = OnMap3NewWave;
                    _onGameOver = OnMap3GameOver;
                    isHaveTut = true;
                }
                break;

            case TutScene.M4:
                if (!IsDoneTutorial(PrefsKeyTutMap4))
                {
                    StartCoroutine(TutMap4Routine());
                    _onNewWave = OnMap4NewWave;
                    _onGameOver = OnMap4GameOver;
                    isHaveTut = true;
                }
                break;
            
            case TutScene.M5:
                if (!IsDoneTutorial(PrefsKeyTutMap5))
                {
                    StartCoroutine(TutMap5Routine());
                    _onNewWave = OnMap5NewWave;
                    _onGameOver = OnMap5GameOver;
                    isHaveTut = true;
                }
                break;

            case TutScene.M6:
                if (!IsDoneTutorial(PrefsKeyTutMap6))
                {
                    StartCoroutine(TutMap6Routine());
                    _onNewWave = OnMap6NewWave;
                    _onGameOver = OnMap6GameOver;
                    isHaveTut = true;
                }
                break;
            
            case TutScene.M7:
                if (!IsDoneTutorial(PrefsKeyTutMap7))
                {
                    StartCoroutine(TutMap7Routine());
                    _onNewWave = OnMap7NewWave;
                    _onGameOver = OnMap7GameOver;
                    isHaveTut = true;
                }
                break;
            
            case TutScene.M3Bonus:
                if (!IsDoneTutorial(PrefsKeyTutMap3Bonus))
                {
                    StartCoroutine(TutMap3BonusRoutine());
                    _onNewWave = OnMap3BonusNewWave;
                    _onGameOver = OnMap3BonusGameOver;
                    isHaveTut = true;
                }
                break;
        }

        // Deactivating here triggers OnDisable, which unsubscribes from TDTK, so a finished map's
        // tutorial receives no events.
        if (!isHaveTut)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Inspector test hook. Ticking isTestGameOverWin ends the game as a win once, and the flag is
    /// cleared so it fires only once per tick.
    /// </summary>
    private void Update()
    {
        if (isTestGameOverWin)
        {
            isTestGameOverWin = false;
            GameControl.GameOver(true);
        }
    }
    
    /// <summary>
    /// Subscribe and unsubscribe are paired with the object's active state, so an inactive manager
    /// gets no TDTK events.
    /// </summary>
    private void OnEnable()
    {
        TDTK.TDTK.onNewWaveE += TDTK_onNewWaveE;
        TDTK.TDTK.onGameOverE += TDTK_onGameOverE;
        TDTK.TDTK.onTowerConstructedE += TDTK_onTowerConstructedE;
    }
    
    private void OnDisable()
    {
        TDTK.TDTK.onNewWaveE -= TDTK_onNewWaveE;
        TDTK.TDTK.onGameOverE -= TDTK_onGameOverE;
        TDTK.TDTK.onTowerConstructedE -= TDTK_onTowerConstructedE;
    }

    /// <summary>
    /// Static slots outlive the destroyed object across scene loads. Clearing them drops closures
    /// that point at this instance. The instance slots die with the object.
    /// </summary>
    void OnDestroy()
    {
        _onButtonClick = null;
        _onViewMapSelect = null;
        _onViewMapConfirm = null;
        _onStartDrag = null;
    }
    
    private void TDTK_onNewWaveE(int waveID)
    {
        if (_onNewWave != null)
        {
            _onNewWave(waveID);   
        }
    }

    private void TDTK_onGameOverE(bool playerWon)
    {
        if (_onGameOver != null)
        {
            _onGameOver(playerWon);
        }
    }

    private void TDTK_onTowerConstructedE(UnitTower tower)
    {
        if (_onTowerBuilt != null)
        {
            _onTowerBuilt(tower);   
        }
    }

    /// <summary>
    /// Static hook for UI code. It does nothing when no one-click step is waiting.
    /// </summary>
    public static void OnButtonClick()
    {
        if (_onButtonClick != null)
        {
            _onButtonClick();
        }
    }

    public static void OnViewMapSelect()
    {
        if (_onViewMapSelect != null)
        {
            _onViewMapSelect();   
        }
    }

    /// <summary>
    /// mapID is converted to the 1-based map number that OnViewMapConfirm compares against, so
    /// mapID 2 arrives as 3. The callback is cleared once its map is confirmed.
    /// </summary>
    public static void OnMapConfirm(int mapID)
    {
        if (_onViewMapConfirm != null)
        {
            _onViewMapConfirm(mapID + 1);
        }
    }

    /// <summary>
    /// Used only by GetButtonBuildClone's handler, which hides the highlight FX when the matching
    /// tower starts being dragged.
    /// </summary>
    public static void OnStartDragBuildTower(UnitTower tower)
    {
        if (_onStartDrag != null)
        {
            _onStartDrag(tower);
        }
    }

    /// <summary>
    /// The stored int is cast without a range check. A value that matches no member falls into
    /// PlayTutorialStep's default and returns false.
    /// </summary>
    public static TutStep GetCurrentTutStep()
    {
        int step = PlayerPrefs.GetInt(PrefsKeyTutStep, 0);
        return (TutStep)step;
    }
    
    /// <summary>
    /// PlayerPrefs.Save writes to disk right away instead of waiting for the application to quit.
    /// </summary>
    public static void SaveCurrentTutStep(TutStep tutStep)
    {
        int step = (int) tutStep;
        PlayerPrefs.SetInt(PrefsKeyTutStep, step);
        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// Any non-zero stored value counts as done. SetDoneTutorial always writes 1.
    /// </summary>
    private static bool IsDoneTutorial(string prefsID)
    {
        int record = PlayerPrefs.GetInt(prefsID, 0);
        return record != 0;
    }

    private static void SetDoneTutorial(string prefsID)
    {
        PlayerPrefs.SetInt(prefsID, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Relies on buttonList being index-aligned with availableTowerIDList. It returns the rootObj
    /// of the first matching tower, or null when the id is not available.
    /// </summary>
    private GameObject GetBuildButtonObject(int towerID)
    {
        List<int> towerList = BuildManager.GetInstance().availableTowerIDList;
        List<UIButton> buttonList = UIBuildButton.GetInstance().buttonList;

        for (int i = 0; i < towerList.Count; i++)
        {
            if (towerList[i] == towerID)
            {
                return buttonList[i].rootObj;    
            }
        }
        
        return null;
    }

    /// <summary>
    /// Shows only the build buttons whose tower id is in towerIDs and hides the rest. Example: for
    /// an id list [1, 18, 21] and a call with (18, 21), button 0 is hidden and buttons 1 and 2 are
    /// shown. Callers therefore pass every tower that should stay visible, not just the new one.
    /// </summary>
    private void SetActiveBuildTower(params int[] towerIDs)
    {
        List<int> towerList = BuildManager.GetInstance().availableTowerIDList;
        List<UIButton> buttonList = UIBuildButton.GetInstance().buttonList;

        bool isFound = false;
        for (int i = 0; i < towerList.Count; i++)
        {
            isFound = false;
            for (int j = 0; j < towerIDs.Length; j++)
            {
                if (towerList[i] == towerIDs[j])
                {
                    buttonList[i].rootObj.SetActive(true);
                    isFound = true;
                    break;
                }
            }
            
            buttonList[i].rootObj.SetActive(isFound);
        }
    } 

    /// <summary>
    /// Copies the real build button for display inside a tooltip. The highlight FX is placed over
    /// the real button, and _onStartDrag hides the FX once the player starts dragging a tower with
    /// this id. The clone is not parented here; the tooltip's ShowContent receives it.
    /// </summary>
    private GameObject GetButtonBuildClone(int towerId, bool isShowHightLight = true)
    {
        GameObject buildButtonObj = GetBuildButtonObject(towerId);
        GameObject clone = Instantiate(buildButtonObj);

        Image cloneImg = clone.GetComponent<Image>();

        if (isShowHightLight)
        {
            StartCoroutine(ShowHightLightFX(buildButtonObj.GetComponent<RectTransform>()));
            
            _onStartDrag = tower =>
            {
                if (tower.prefabID == towerId)
                {
                    HideHightLightFX();
                }
            };    
        }
        
        // Turning off raycasts on the clone lets touches reach the real button underneath instead
        // of being caught by the copy.
        cloneImg.raycastTarget = false;

        return clone;
    }

    /// <summary>
    /// Takes the first cost entry of the tower's first stats entry as a one-element list.
    /// ResourceManager.GainResource uses it to give the player exactly enough to build one tower of
    /// that id.
    /// </summary>
    private List<int> GetTowerBuildCost(int towerId)
    {
        _rscGain.Clear();
        
        int towerCost = TDTK.TDTK.GetDBTower(towerId).stats[0].cost[0];
        _rscGain.Add(towerCost);

        return _rscGain;
    }
    
    #region Highlight outline

    /// <summary>
    /// Places the outline image in the target's parent at the target's sibling index. This pushes
    /// the target one slot later, so the outline draws just behind it. The outline copies the
    /// target's rect, scale and texture. It returns silently when the target has no Graphic or no
    /// outline image is set.
    /// </summary>
    private void ShowHightLightOutline(GameObject targetObj)
    {
        if (_hightLightOutline == null || targetObj == null)
        {
            return;
        }

        Graphic graphic = targetObj.GetComponent<Graphic>();
        if (graphic == null)
        {
            return;
        }

        RectTransform rectT = targetObj.GetComponent<RectTransform>();
        RectTransform outlineRectT = _hightLightOutline.gameObject.GetComponent<RectTransform>();

        outlineRectT.SetParent(rectT.parent);
        outlineRectT.SetSiblingIndex(rectT.GetSiblingIndex());
        
        outlineRectT.pivot = rectT.pivot;
        outlineRectT.anchorMin = rectT.anchorMin;
        outlineRectT.anchorMax = rectT.anchorMax;
        outlineRectT.offsetMin = rectT.offsetMin;
        outlineRectT.offsetMax = rectT.offsetMax;
        outlineRectT.anchoredPosition = rectT.anchoredPosition;
        outlineRectT.sizeDelta = rectT.sizeDelta;
        
        _hightLightOutline.gameObject.transform.localScale = targetObj.transform.localScale;
        _hightLightOutline.texture = graphic.mainTexture;
        
        _hightLightOutline.gameObject.SetActive(true);
        _hightLightOutline.enabled = true;
    }

    /// <summary>
    /// Grows the outline by outlineWidth units in each axis by scaling, then shifts it so the
    /// growth is split evenly on both sides. Example: sizeDelta 100x50 and width 10 give scaleX 1.1
    /// and scaleY 1.2. With pivot (0,0), x moves by -0.5*0.1*100 = -5 and y by -0.5*0.2*50 = -5, so
    /// the rim is 5 units on every side. It multiplies the current scale, so call it once, right
    /// after ShowHightLightOutline.
    /// </summary>
    private void SetHightLightOutlineWidth(float outlineWidth)
    {
        if (_hightLightOutline == null)
        {
            return;
        }
        RectTransform outlineRectT = _hightLightOutline.gameObject.GetComponent<RectTransform>();
        Vector2 anchorPos = outlineRectT.anchoredPosition;

        float scaleX = (outlineRectT.sizeDelta.x + outlineWidth) / outlineRectT.sizeDelta.x;

        float scaleY = (outlineRectT.sizeDelta.y + outlineWidth) / outlineRectT.sizeDelta.y;
        
        Vector3 scale = outlineRectT.localScale;
        scale.x *= scaleX;
        scale.y *= scaleY;
        outlineRectT.localScale = scale;

        anchorPos.x += (outlineRectT.pivot.x - 0.5f) * (scaleX - 1) * outlineRectT.sizeDelta.x;
        anchorPos.y += (outlineRectT.pivot.y - 0.5f) * (scaleY - 1) * outlineRectT.sizeDelta.y;
        outlineRectT.anchoredPosition = anchorPos;
    }

    /// <summary>
    /// Only deactivates the outline. It stays parented where it was last placed until the next
    /// ShowHightLightOutline call.
    /// </summary>
    private void HideHightLightOutline()
    {
        if (_hightLightOutline == null)
        {
            return;
        }
        
        _hightLightOutline.gameObject.SetActive(false);
    }
    
    #endregion
    
    #region Quest object operation

    /// <summary>
    /// Draws a copy of rootObj on tutCanvas so it sits above the dark cover while the original
    /// stays below it. World position, size and name are set, and the outline goes under the clone.
    /// SetAsLastSibling then raises the clone above the outline. It writes into _curTutStepAction,
    /// so it must run inside a step's actionShow. Only the latest clone is tracked.
    /// </summary>
    private GameObject CloneObjectToTutorialCanvas(GameObject rootObj)
    {
        GameObject clone = Instantiate(rootObj);
        clone.transform.SetParent(tutCanvas.gameObject.transform);
        clone.transform.localScale = Vector3.one;
        clone.transform.position = rootObj.transform.position;

        RectTransform rootRectT = rootObj.GetComponent<RectTransform>();
        RectTransform cloneRectT = clone.GetComponent<RectTransform>();
        
        cloneRectT.sizeDelta = rootRectT.sizeDelta;
        _curCloneObject = clone;
        _curCloneObject.name = _cloneObjectName;

        ShowHightLightOutline(clone);
        cloneRectT.SetAsLastSibling();
        
        // Hide pulse image if it is displaying
        _curTutStepAction.rootObjImg = rootObj.GetComponent<Image>();
        if (_curTutStepAction.rootObjImg != null)
        {
            _curTutStepAction.rootObjImg.enabled = false;
        }
        
        return clone;
    }

    /// <summary>
    /// Instantiates mapIcon on the tutorial canvas at the screen spot of rootObj. The spot is
    /// projected through the camera under the named map root and mapped into the canvas with
    /// Camera.main. levelNumber goes into the icon's text.
    /// </summary>
    private GameObject CloneMapIconToTutorialCanvas(GameObject rootObj, string levelNumber)
    {
        GameObject clone = CloneObjectToTutorialCanvas(mapIcon);
        clone.SetActive(true);
        RectTransform rectT = clone.GetComponent<RectTransform>();
        
        TMPro.TextMeshProUGUI lvlText = clone.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        lvlText.text = levelNumber;

        GameObject mapRoot = GameObject.Find("Mad Level Root");
        Camera camera = mapRoot.GetComponentInChildren<Camera>();
        
        Vector3 screenPintPos = camera.WorldToScreenPoint(rootObj.transform.position);
        Vector2 targetPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tutCanvas.gameObject.GetComponent<RectTransform>(),
            screenPintPos, Camera.main, out targetPos);

        rectT.SetParent(tutCanvas.gameObject.transform);
        rectT.anchoredPosition = targetPos;
        
        Button btn = clone.GetComponent<Button>();
        btn.onClick.AddListener(() =>
        {
        });
        _curCloneObject = clone;
        return clone;
    }
    
    /// <summary>
    /// Destroys only the most recent clone, and hides the outline only when a clone existed.
    /// </summary>
    private void HideCloneObject()
    {
        if (_curCloneObject != null)
        {
            Destroy(_curCloneObject);
            _curCloneObject = null;

            HideHightLightOutline();
        }
    }

    /// <summary>
    /// Yields one frame before copying rectT's world position onto the FX. The position read is
    /// therefore the one after that frame's layout.
    /// </summary>
    IEnumerator ShowHightLightFX(RectTransform rectT)
    {
        yield return null;

        if (hightLightFX != null)
        {
            hightLightFX.SetActive(true);
            hightLightFX.transform.position = rectT.position;
        }
    }

    private void HideHightLightFX()
    {
        if (hightLightFX == null)
        {
            return;
        }

        hightLightFX.SetActive(false);
    }
    #endregion

    #region Tut map 1
    /// <summary>
    /// Map 1 intro. Only the tower in towerIdGatling stays buildable. After one second the game
    /// pauses under a build-and-drag window, and closing it resumes play and opens a tooltip with a
    /// copy of that build button.
    /// </summary>
    private IEnumerator TutMap1Routine()
    {
        yield return null;
        SetActiveBuildTower(towerIdGatling);
        yield return MathUtils.GetWaitForSeconds(1f);
        tutDarkBG.gameObject.SetActive(true);
        tutWindowBuildDrag.Show();
        tutWindowBuildDrag.ShowContent("Alien demons TD", "<b>Drag out</b> turrets to build long mazes");
        GameControl.PauseGame();
        
        tutWindowBuildDrag.onClose = () =>
        {
            GameControl.ResumeGame();
            tutWindowBuildDrag.Hide();
            
            tutDarkBG.gameObject.SetActive(false);

            tutTooltip.Show();
            tutTooltip.ShowContent(textDragOutGatling, GetButtonBuildClone(towerIdGatling));
            tutTooltip.SetNotCloseOnClick();
            
            // Close when player build a Gatling 
            _onTowerBuilt = tower =>
            {
                tutTooltip.CloseImmediately();
                _onTowerBuilt = null;
            };

            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
                HideHightLightFX();
            };
        };
    }

    /// <summary>
    /// Unlocks towers at fixed waves. Wave 4 adds the tower in towerIdWarden and wave 7 adds the
    /// one in towerIdCannon, each with a grant of its build cost. Wave 9 shows an image tip. Each
    /// SetActiveBuildTower call lists every tower that should stay visible, because it hides all
    /// others.
    /// </summary>
    private void OnMap1NewWave(int wave)
    {
        if (wave == 4)
        {
            SetActiveBuildTower(towerIdGatling, towerIdWarden);
            ResourceManager.GainResource(GetTowerBuildCost(towerIdWarden));
            tutTooltip.Show();
            tutTooltip.ShowContent("Use <material=\"orbitron-light SDF Green\">Wardens</material> to <b>slow</b> down fast enemies.", GetButtonBuildClone(towerIdWarden));
            tutTooltip.CloseAfterSeconds(10f);
            tutTooltip.SetNotCloseOnClick();
            
            // Close when player build a Warden 
            _onTowerBuilt = tower =>
            {
                if (tower.prefabID == towerIdWarden)
                {
                    tutTooltip.CloseImmediately();
                    _onTowerBuilt = null;
                }
            };

            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
                HideHightLightFX();
            };
        }

        else if (wave == 7)
        {
            SetActiveBuildTower(towerIdGatling, towerIdWarden, towerIdCannon);
            ResourceManager.GainResource(GetTowerBuildCost(towerIdCannon));
            
            string text = "<b>Long</b> range. Deal <b>area</b> damage.";
            tutTooltip.Show();
            tutTooltip.ShowContent(text, GetButtonBuildClone(towerIdCannon));
            tutTooltip.CloseAfterSeconds(10f);
            tutTooltip.SetNotCloseOnClick();
            
            // Close when player build a Cannon 
            _onTowerBuilt = tower =>
            {
                if (tower.prefabID == towerIdCannon)
                {
                    tutTooltip.CloseImmediately();
                    _onTowerBuilt = null;
                }
            };

            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
                HideHightLightFX();
            };
        }
        
        else if (wave == 9)
        {
            tutTooltip.Show();
            tutTooltip.ShowContent("Build long, twisting hallways for the most damage.",
                tutResources[resourcesCount++]);
            tutTooltip.CloseAfterSeconds(10f);
            
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
        }
    }

    /// <summary>
    /// A win marks map 1 done and sets the saved step to Upgrade1, so the menu resumes with the
    /// upgrade walkthrough. A loss leaves the flag unset, and the tutorial replays next time.
    /// </summary>
    private void OnMap1GameOver(bool isPlayerWon)
    {
        if (isPlayerWon)
        {
            SetDoneTutorial(PrefsKeyTutMap1);
            SaveCurrentTutStep(TutStep.Upgrade1);
        }
    }

    private IEnumerator WaitShowMap1Reward()
    {
        yield return null;
    }

    #endregion
    
    #region Tut map 2

    /// <summary>
    /// Map 2 intro. C# evaluates arguments left to right, so the first image argument takes
    /// tutResources[0] and the second takes [1]. The game stays paused until the window is closed.
    /// </summary>
    private IEnumerator TutMap2Routine()
    {
        yield return MathUtils.GetWaitForSeconds(1f);
        tutDarkBG.gameObject.SetActive(true);
        tutWindowMonster.Show();
        tutWindowMonster.ShowContent("New demon: <material=\"orbitron-medium SDF Red\">Rock</material>",
            "<material=\"orbitron-light SDF Red\">Rock</material> has <material=\"orbitron-light SDF Red\">Radiant</material> armor. It makes him highly resistant to <material=\"orbitron-light SDF Red\">Radiant</material> damage.",
            tutResources[resourcesCount++], tutResources[resourcesCount++]);

        GameControl.PauseGame();

        tutWindowMonster.onClose = () =>
        {
            tutWindowMonster.Hide();
            tutDarkBG.gameObject.SetActive(false);
            GameControl.ResumeGame();
        };
    }

    /// <summary>
    /// Each tip takes the next image. If waves 3, 6, 13 and 16 are all reached, they use indices 2
    /// to 5, and the win reward then uses 6.
    /// </summary>
    private void OnMap2NewWave(int wave)
    {
        if (wave == 3)
        {
            tutTooltip.Show();
            tutTooltip.ShowContent("<b>Upgrade</b> your turrets! <b>Tap</b> the turret, then the upgrade button.",
                tutResources[resourcesCount++]);
            tutTooltip.CloseAfterSeconds(10f);

            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
        }
        
        else if (wave == 6)
        {
            tutTooltip.Show();
            tutTooltip.ShowContent("Feel slow? Tap <b>fast forward</b> to speed up.",
                tutResources[resourcesCount++]);
            tutTooltip.CloseAfterSeconds(10f);
            
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
        }
        
        else if (wave == 13)
        {
            tutTooltip.Show();
            tutTooltip.ShowContent("<material=\"orbitron-light SDF Red\">Rocks</material> are highly resistant to <material=\"orbitron-light SDF Red\">Radiant</material> damage.",
                tutResources[resourcesCount++]);
            tutTooltip.CloseAfterSeconds(10f);
            
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
        }
        
        else if (wave == 16)
        {
            tutTooltip.Show();
            tutTooltip.ShowContent("Remember to <b>upgrade</b> your <material=\"orbitron-light SDF Green\">Cannons</material>! It’s way <b>more efficient</b> than buying new.",
                tutResources[resourcesCount++]);
            tutTooltip.CloseAfterSeconds(10f);
            
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
        }
    }

    /// <summary>
    /// The saved step is left unchanged here; the menu chain moves the step through M2 and M3 on
    /// its own.
    /// </summary>
    private void OnMap2GameOver(bool isPlayerWon)
    {
        if (isPlayerWon)
        {
            SetDoneTutorial(PrefsKeyTutMap2);
            StartCoroutine(WaitShowMap2Reward());
        }
    }

    /// <summary>
    /// isWaitShowWindowReward stays raised through the 2.5-second wait and the open window, and is
    /// lowered only when the window is closed.
    /// </summary>
    private IEnumerator WaitShowMap2Reward()
    {
        UIGameOver.isWaitShowWindowReward = true;
        yield return MathUtils.GetWaitForSeconds(2.5f);
        
        DataController.Instance().NewTowerCanBuy(6);
        DataController.Instance().UnlockNewTower(6);
        
        
        tutWindow.Show();
        tutWindow.ShowContent("Reward!", "Thank you, Commander! You got The <material=\"orbitron-light SDF Blue\">Tesla</material> as a gift from us. <material=\"orbitron-light SDF Blue\">Tesla</material> is a high DPS turret with <b>Chain Lightning</b> ability. \n Try it out!", tutResources[resourcesCount++]);
        tutWindow.onClose = () =>
        {
            tutWindow.Hide();

            UIGameOver.isWaitShowWindowReward = false;
        };
    }
    #endregion
    
    #region Tut map 3

    /// <summary>
    /// Map 3 has no intro. It relies on its wave and game-over handlers.
    /// </summary>
    private IEnumerator TutMap3Routine()
    {
        yield return null;
    }
    
    private void OnMap3NewWave(int wave)
    {
        if (wave == 20)
        {
            tutTooltip.Show();
            tutTooltip.ShowContent("<material=\"orbitron-light SDF Red\">uBolt</material> has <material=\"orbitron-light SDF Red\">Radiant</material> armor and can <material=\"orbitron-light SDF Red\">CHARGEEE!</material>",
                tutResources[resourcesCount++]);
            tutTooltip.CloseAfterSeconds(10f);
            
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
        }
    }

    /// <summary>
    /// Saves M4 on a win. This is the same step OnViewMapConfirm saves after map 3 is confirmed, so
    /// either path leads to the map 4 stage.
    /// </summary>
    private void OnMap3GameOver(bool isPlayerWon)
    {
        if (isPlayerWon)
        {
            SetDoneTutorial(PrefsKeyTutMap3);
            SaveCurrentTutStep(TutStep.M4);
            StartCoroutine(WaitShowMap3Reward());
        }
    }

    private IEnumerator WaitShowMap3Reward()
    {
        UIGameOver.isWaitShowWindowReward = true;
        yield return MathUtils.GetWaitForSeconds(2.5f);
        
        tutWindow.Show();
        tutWindow.ShowContent("Reward!", "Items are limited use lifesavers.", tutResources[resourcesCount++]);

        // Adds three to the stored SkillCount while the reward window is being shown.
        DataController.Instance()._UserData.SkillCount += 3;
        
        tutWindow.onClose = () =>
        {
            tutWindow.Hide();
            UIGameOver.isWaitShowWindowReward = false;
        };
    }

    #endregion
    
    #region Tut map 4

    private IEnumerator TutMap4Routine()
    {
        yield return null;
    }
    
    /// <summary>
    /// Two timed tips, at waves 6 and 22, each with the next image.
    /// </summary>
    private void OnMap4NewWave(int wave)
    {
        if (wave == 6)
        {
            tutTooltip.Show();
            tutTooltip.ShowContent("You can <b>pre-order</b> turrets! They’ll be built when you have enough energy.",
                tutResources[resourcesCount++]);
            tutTooltip.CloseAfterSeconds(10f);
            
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
        }
        
        else if (wave == 22)
        {
            tutTooltip.Show();
            tutTooltip.ShowContent("Items are limited use lifesavers. ",
                tutResources[resourcesCount++]);
            tutTooltip.CloseAfterSeconds(10f);
            
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
        }
    }

    /// <summary>
    /// A win sets the saved step to None, which ends the menu chain. PlayTutorialStep returns false
    /// for it.
    /// </summary>
    private void OnMap4GameOver(bool isPlayerWon)
    {
        if (isPlayerWon)
        {
            SetDoneTutorial(PrefsKeyTutMap4);
            StartCoroutine(WaitShowMap4Reward());

            SaveCurrentTutStep(TutStep.None);
        }
    }

    private IEnumerator WaitShowMap4Reward()
    {
        yield return null;
    }
    #endregion
    
    #region Tut map 5
    private IEnumerator TutMap5Routine()
    {
        yield return null;
    }
    
    private void OnMap5NewWave(int wave)
    {
        if (wave == 11)
        {
            tutTooltip.Show();
            tutTooltip.ShowContent("Warning: <material=\"orbitron-light SDF Blue\">Slashers</material> are coming. Use turrets with de-cloak ability to reveal them.",
                tutResources[resourcesCount++]);
            tutTooltip.CloseAfterSeconds(10f);
            
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
        }
    }

    /// <summary>
    /// Besides the flag, the saved step is set to None as well, which ends the menu chain if it had
    /// not ended already.
    /// </summary>
    private void OnMap5GameOver(bool isPlayerWon)
    {
        if (isPlayerWon)
        {
            SetDoneTutorial(PrefsKeyTutMap5);
            StartCoroutine(WaitShowMap5Reward());

            SaveCurrentTutStep(TutStep.None);
        }
    }

    private IEnumerator WaitShowMap5Reward()
    {
        UIGameOver.isWaitShowWindowReward = true;
        yield return MathUtils.GetWaitForSeconds(2.5f);
        
        tutWindow.Show();
        tutWindow.ShowContent("New item unlocked", "A new item is now unlocked in the Laboratory: the <material=\"orbitron-light SDF Green\">Void Ray.</material>", tutResources[resourcesCount++]);

        // Unlocks purchase for the fixed id passed.
        DataController.Instance().NewTowerCanBuy(25);

        tutWindow.onClose = () =>
        {
            tutWindow.Hide();
            UIGameOver.isWaitShowWindowReward = false;
        };
    }
    #endregion

    #region Tut map 6

    private IEnumerator TutMap6Routine()
    {
        yield return null;
    }
    
    /// <summary>
    /// A single tip at wave 18.
    /// </summary>
    private void OnMap6NewWave(int wave)
    {
        if (wave == 18)
        {
            tutTooltip.Show();
            tutTooltip.ShowContent("Warning: <material=\"orbitron-light SDF Blue\">Reapers</material> can dash when being revealed. Build more <material=\"orbitron-light SDF Green\">Wardens</material>!",
                tutResources[resourcesCount++]);
            tutTooltip.CloseAfterSeconds(10f);
            
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
        }
    }

    private void OnMap6GameOver(bool isPlayerWon)
    {
        if (isPlayerWon)
        {
            SetDoneTutorial(PrefsKeyTutMap6);
            StartCoroutine(WaitShowMap6Reward());

            SaveCurrentTutStep(TutStep.None);
        }
    }

    private IEnumerator WaitShowMap6Reward()
    {
        yield return null;
    }
    #endregion
    
    #region Tut map 7

    private IEnumerator TutMap7Routine()
    {
        yield return null;
    }
    
    /// <summary>
    /// Map 7 has no wave tips, only the win reward.
    /// </summary>
    private void OnMap7NewWave(int wave)
    {

    }
    
    private void OnMap7GameOver(bool isPlayerWon)
    {
        if (isPlayerWon)
        {
            SetDoneTutorial(PrefsKeyTutMap7);
            StartCoroutine(WaitShowMap7Reward());

            SaveCurrentTutStep(TutStep.None);
        }
    }

    /// <summary>
    /// Sets isUnlockHard in user data while showing the window. The notification is skipped when no
    /// NotificationManager instance exists.
    /// </summary>
    private IEnumerator WaitShowMap7Reward()
    {
        UIGameOver.isWaitShowWindowReward = true;
        yield return MathUtils.GetWaitForSeconds(2.5f);
        
        tutWindow.Show();
        tutWindow.ShowContent("New mode unlocked!", "Hard mode is now available. In Hard Mode, all demons are sent as quickly as possible. If you can survive, four stars are rewarded. \n Good luck, Commander!", tutResources[resourcesCount++]);

        DataController.Instance()._UserData.isUnlockHard = true;

        if (NotificationManager.Instance() != null)
        {
            NotificationManager.Instance().ShowNotiWhenUnlockHardMode();
        }
        
        tutWindow.onClose = () =>
        {
            tutWindow.Hide();
            UIGameOver.isWaitShowWindowReward = false;
        };
    }
    #endregion
    
    #region Tut map 3 bonus

    /// <summary>
    /// Puzzle-map intro. The game pauses under a window with the first image, and closing the
    /// window resumes play and removes the dark cover.
    /// </summary>
    private IEnumerator TutMap3BonusRoutine()
    {
        yield return null;
        
        yield return MathUtils.GetWaitForSeconds(1f);
        tutDarkBG.gameObject.SetActive(true);
        tutWindow.Show();
        tutWindow.ShowContent("A puzzle map!", "Guide demons through the energy fields to take them down.",
            tutResources[resourcesCount++]);
        GameControl.PauseGame();

        tutWindow.onClose = () =>
        {
            GameControl.ResumeGame();
            tutWindow.Hide();
            tutDarkBG.gameObject.SetActive(false);
        };
    }
    
    private void OnMap3BonusNewWave(int wave)
    {
    }
    
    /// <summary>
    /// Only the done flag changes; the saved step is left unchanged.
    /// </summary>
    private void OnMap3BonusGameOver(bool isPlayerWon)
    {
        if (isPlayerWon)
        {
            SetDoneTutorial(PrefsKeyTutMap3Bonus);
        }
    }
    #endregion
    
    #region Play ful tut from current tut step

    /// <summary>
    /// Maps the saved step to a menu chain and reports whether one started. M3 and M4 start nothing
    /// visible; they only wait for a map confirmation.
    /// </summary>
    private bool PlayTutorialStep(TutStep curStep)
    {
        switch (curStep)
        {
            case TutStep.M1:
                StartCoroutine(PlayMap1());
                return true;
            case TutStep.Upgrade1:
                StartCoroutine(UpgradeTower1());
                return true;
            case TutStep.Upgrade2:
                StartCoroutine(UpgradeTower2(true));
                return true;
            case TutStep.M2:
                StartCoroutine(PlayMap2(true));
                return true;
            case TutStep.M3:
            case TutStep.M4:
                // Both steps share one handler, and OnViewMapConfirm reads the saved step to
                // decide which map number counts.
                _onViewMapConfirm = OnViewMapConfirm;
                return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the current map to the first entry of MapsData, logs the start and loads its scene. The
    /// saved step stays M1 until map 1 is won.
    /// </summary>
    private IEnumerator PlayMap1()
    {
        yield return null;
        DataController.Instance().CurrentMapDataBlock = DataController.Instance().MapsFixedDataBlock.MapsData[0];
        UnityAnalyticController.LogMapBegin(0, DataController.Instance().CurrentMapDataBlock.NameScene, 0, 0);
        SceneManager.LoadScene(DataController.Instance().CurrentMapDataBlock.NameScene);
    }

    /// <summary>
    /// Four one-click steps: the upgrade button, the Gatling entry, an upgrade entry in the detail
    /// scroll, and the close button. Each step copies the real object onto the tutorial canvas
    /// above the dark cover and advances when the static OnButtonClick fires. The last step saves
    /// Upgrade2 and continues straight into UpgradeTower2(false).
    /// </summary>
    private IEnumerator UpgradeTower1()
    {
        yield return new WaitForSeconds(0.4f);

        _hightLightOutline = hightLightOutlineTutCanvas;

        TutStepAction stepClickUpgrade = new TutStepAction();
        stepClickUpgrade.actionShow = () =>
        {
            tutDarkBG.gameObject.SetActive(true);
            tutTooltip.Show();
            tutTooltip.ShowContent("Turret <b>upgrades</b> are available! Go for it!");
            tutTooltip.onClose = () =>
            {
                
            };
            
            // GameObject.Find matches only active objects by exact name, so each step needs its
            // target on screen when actionShow runs.
            CloneObjectToTutorialCanvas(GameObject.Find("Button Upgrade"));
            SetHightLightOutlineWidth(10f);
        };
        stepClickUpgrade.actionClick = () =>
        {
            HideCloneObject();
            tutTooltip.CloseImmediately();
        };
        stepClickUpgrade.delayToNext = 0.1f;
        
        TutStepAction stepViewGatling = new TutStepAction();
        stepViewGatling.actionShow = () =>
        {
            CloneObjectToTutorialCanvas(GameObject.Find("Gatling"));
            SetHightLightOutlineWidth(10f);
        };
        stepViewGatling.actionClick = () =>
        {
            HideCloneObject();
        };
        stepViewGatling.delayToNext = 0.1f;

        TutStepAction stepUpgradeGatling = new TutStepAction();
        stepUpgradeGatling.actionShow = () =>
        {
            // Shifts the detail content left by a fixed 330 units before cloning. list[1] is the
            // second newLevelButtonDetail under the content, in hierarchy order.
            ScrollRect scroll = GameObject.Find("Scroll View Detail").GetComponent<ScrollRect>();
            var anchoredpos = scroll.content.anchoredPosition;
            anchoredpos.x -= 330f;
            scroll.content.anchoredPosition = anchoredpos;
            
            var list = scroll.content.GetComponentsInChildren<newLevelButtonDetail>();
            
            CloneObjectToTutorialCanvas(list[1].gameObject);
            SetHightLightOutlineWidth(10f);
        };
        stepUpgradeGatling.actionClick = () =>
        {
            HideCloneObject();
        };
        
        stepUpgradeGatling.delayToNext = 0.1f;
        
        TutStepAction stepBackToTowerList = new TutStepAction();
        stepBackToTowerList.actionShow = () =>
        {
            CloneObjectToTutorialCanvas(GameObject.Find("Button Close"));
            SetHightLightOutlineWidth(10f);
            tutTooltip.Show();
            tutTooltip.ShowContent("Great! We have an another free upgrade for you. Head <b>back</b> to the turret list.");
            tutTooltip.onClose = () =>
            {
                
            };
        };
        stepBackToTowerList.actionClick = () =>
        {
            HideCloneObject();
            tutTooltip.Hide();
            // Saved before the next chain starts, so quitting mid-way resumes at the Mortar
            // walkthrough, not at the Gatling one.
            SaveCurrentTutStep(TutStep.Upgrade2);
            StartCoroutine(UpgradeTower2(false));
        };
        
        stepClickUpgrade.nextStepAction = stepViewGatling;
        stepViewGatling.nextStepAction = stepUpgradeGatling;
        stepUpgradeGatling.nextStepAction = stepBackToTowerList;

        RunTutActionStep(stepClickUpgrade);
    }
    
    /// <summary>
    /// isFromLoading true means the step was resumed from Upgrade2 on menu load: it waits 0.4 s and
    /// starts at the upgrade button. False means it continues from UpgradeTower1 with the upgrade
    /// screen open, and it starts at the Mortar tab.
    /// </summary>
    private IEnumerator UpgradeTower2(bool isFromLoading)
    {
        if (isFromLoading)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else
        {
            yield return null;
        }
        _hightLightOutline = hightLightOutlineTutCanvas;
        TutStepAction stepClickUpgrade = new TutStepAction();
        stepClickUpgrade.actionShow = () =>
        {
            tutDarkBG.gameObject.SetActive(true);
            tutTooltip.Show();
            tutTooltip.ShowContent("Turret <b>upgrades</b> are available! Go for it!");
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
            };
            
            CloneObjectToTutorialCanvas(GameObject.Find("Button Upgrade"));
        };
        stepClickUpgrade.actionClick = () =>
        {
            HideCloneObject();
            tutTooltip.CloseImmediately();
        };
        stepClickUpgrade.delayToNext = 0.1f;
        
        TutStepAction stepViewMortar = new TutStepAction();
        // Switches to tab 1 first. The one-second preShowDelay then passes before "Mortar" is
        // searched for.
        stepViewMortar.actionPreShow = () =>
        {
            newUpgrade.instance.TabButtonClick(1);
        };
        stepViewMortar.preShowDelay = 1f;

        stepViewMortar.actionShow = () =>
        {
            CloneObjectToTutorialCanvas(GameObject.Find("Mortar"));
        };
        stepViewMortar.actionClick = () =>
        {
            HideCloneObject();
        };
        stepViewMortar.delayToNext = 0.1f;

        TutStepAction stepUpgradeMortar = new TutStepAction();
        stepUpgradeMortar.actionShow = () =>
        {
            ScrollRect scroll = GameObject.Find("Scroll View Detail").GetComponent<ScrollRect>();

            // The 330-unit shift is applied only on the resumed path. The continued path uses the
            // content position it already has.
            if (isFromLoading)
            {
                var anchoredpos = scroll.content.anchoredPosition;
                anchoredpos.x -= 330f;
                scroll.content.anchoredPosition = anchoredpos;
            }

            var list = scroll.content.GetComponentsInChildren<newLevelButtonDetail>();
            
            CloneObjectToTutorialCanvas(list[1].gameObject);
        };
        // After the last upgrade click, the tooltip's close (automatic after 10 s) and a tap on
        // the dark cover lead to the same exit. Both back out twice, save M2 and start PlayMap2.
        stepUpgradeMortar.actionClick = () =>
        {
            HideCloneObject();
            
            tutTooltip.Show();
            tutTooltip.ShowContent("Excellent! Go kill some monsters, Commander!");
            tutTooltip.CloseAfterSeconds(10f);
            tutTooltip.onClose = () =>
            {
                tutTooltip.Hide();
                newUpgrade.instance.BackButtonClick();
                newUpgrade.instance.BackButtonClick();
                SaveCurrentTutStep(TutStep.M2);
                StartCoroutine(PlayMap2(false));
            };
            
            tutDarkBG.onClick = () =>
            {
                tutTooltip.Hide();
                newUpgrade.instance.BackButtonClick();
                newUpgrade.instance.BackButtonClick();
                SaveCurrentTutStep(TutStep.M2);
                StartCoroutine(PlayMap2(false));
            };
        };

        stepUpgradeMortar.delayToNext = 0.1f;

        stepClickUpgrade.nextStepAction = stepViewMortar;
        stepViewMortar.nextStepAction = stepUpgradeMortar;

        if (isFromLoading)
        {
            RunTutActionStep(stepClickUpgrade);   
        }
        else
        {
            RunTutActionStep(stepViewMortar);
        }
    }

    /// <summary>
    /// Highlights the real menu objects instead of clones, so it uses the normal-canvas outline and
    /// turns the dark cover off. Each step attaches a listener to its real button: Map 2, then
    /// Button Normal inside Panel Map Info, then Button Start. Clicking Start saves M3.
    /// </summary>
    private IEnumerator PlayMap2(bool isFromLoading)
    {
        yield return null;
        
        _hightLightOutline = hightLightOutlineNormalCanvas;
        
        TutStepAction stepClickMap2 = new TutStepAction();
        stepClickMap2.actionShow = () =>
        {
            tutDarkBG.gameObject.SetActive(false);
            ShowHightLightOutline(GameObject.Find("Map 2"));
            SetHightLightOutlineWidth(10f);
        };
        stepClickMap2.actionClick = () =>
        {
            HideHightLightOutline();
        };
        stepClickMap2.delayToNext = 0.1f;
        stepClickMap2.isNotLockOneClick = true;
        stepClickMap2.getTargetButton = () =>
        {
            GameObject map2 = GameObject.Find("Map 2");
            if (map2 == null)
            {
                return null;
            }
            return map2.GetComponent<Button>();
        };

        TutStepAction stepClickDifficult = new TutStepAction();
        stepClickDifficult.actionShow = () =>
        {
            GameObject infoPanel = GameObject.Find("Panel Map Info");
            ShowHightLightOutline(infoPanel.transform.FindChild("Button Normal").gameObject);

            SetHightLightOutlineWidth(10f);
            
            // While the difficulty button is highlighted, a new map selection detaches that step's
            // listener and restarts the chain from the Map 2 step. The handler then clears itself.
            _onViewMapSelect = () =>
            {
                Debug.Log("On view map select");
                HideHightLightOutline();
                RemoveEventFromTargetButton(_curTutStepAction);
                RunTutActionStep(stepClickMap2);

                _onViewMapSelect = null;
            };
        };
        stepClickDifficult.actionClick = () =>
        {
            HideHightLightOutline();
        };
        stepClickDifficult.delayToNext = 0.1f;
        stepClickDifficult.isNotLockOneClick = true;
        stepClickDifficult.getTargetButton = () =>
        {
            GameObject infoPanel = GameObject.Find("Panel Map Info");
            GameObject buttonDifficult = infoPanel.transform.FindChild("Button Normal").gameObject;
            if (buttonDifficult == null)
            {
                return null;
            }
            return buttonDifficult.GetComponent<Button>();
        };

        TutStepAction stepClickStart = new TutStepAction();
        stepClickStart.actionShow = () =>
        {
            ShowHightLightOutline(GameObject.Find("Button Start"));
            SetHightLightOutlineWidth(10f);
        };
        stepClickStart.actionClick = () =>
        {
            SaveCurrentTutStep(TutStep.M3);
        };
        stepClickStart.delayToNext = 0.1f;
        stepClickStart.isNotLockOneClick = true;
        stepClickStart.getTargetButton = () =>
        {
            GameObject startButton = GameObject.Find("Button Start");
            if (startButton == null)
            {
                return null;
            }
            return startButton.GetComponent<Button>();
        };

        stepClickMap2.nextStepAction = stepClickDifficult;
        stepClickDifficult.nextStepAction = stepClickStart;
        
        RunTutActionStep(stepClickMap2);
    }
    
    /// <summary>
    /// Takes a 1-based map number. At M3 only map 3 counts, and it advances the step to M4. At M4
    /// only map 4 counts, and it shows the free-items tip, highlights "Button Tower (8)" and sets
    /// the step to None. Example: at M3, mapNumber 4 fails against 3, so nothing is saved and the
    /// handler stays installed.
    /// </summary>
    private void OnViewMapConfirm(int mapNumber)
    {
        TutStep curStep = GetCurrentTutStep();

        int requireMapId = 0;

        switch (curStep)
        {
            case TutStep.M3:
                requireMapId = 3;
                curStep = TutStep.M4;
                break;
            case TutStep.M4:
                requireMapId = 4;
                curStep = TutStep.None;
                
                if (mapNumber == requireMapId)
                {
                    tutTooltip.Show();
                    tutTooltip.ShowContent("You got some free items! Remember to use them in emergent situations.",
                        tutResources[resourcesCount++]);
                    tutTooltip.CloseAfterSeconds(10f);
            
                    tutTooltip.onClose = () =>
                    {
                        tutTooltip.Hide();
                        HideHightLightOutline();
                    };
                    
                    ShowHightLightOutline(GameObject.Find("Button Tower (8)"));
                    SetHightLightOutlineWidth(10f);
                }

                break;
            default:
                return;
        }

        // Saving and clearing happen only on a match. After M3 becomes M4, the handler is removed,
        // so the M4 branch runs only after a later Init reinstalls it through PlayTutorialStep.
        if (requireMapId == mapNumber)
        {
            SaveCurrentTutStep(curStep);
            _onViewMapConfirm = null;
        }
    }

    #endregion
    
    #region Tutorial display step by step

    /// <summary>
    /// The step most recently started. CloneObjectToTutorialCanvas writes rootObjImg into it, and
    /// the map-select handler detaches its listener.
    /// </summary>
    private TutStepAction _curTutStepAction;

    void RunTutActionStep(TutStepAction actionStep)
    {
        StartCoroutine(RunTutActionStepRoutine(actionStep));
    }

    /// <summary>
    /// Makes the step current, runs the optional pre-show and its delay, then runs actionShow. It
    /// then waits on either a real button listener or the static click hook. A click re-enables the
    /// original image before actionClick destroys the clone, and then schedules the next step.
    /// </summary>
    IEnumerator RunTutActionStepRoutine(TutStepAction actionStep)
    {
        _curTutStepAction = actionStep;
        
        if (actionStep.actionPreShow != null)
        {
            actionStep.actionPreShow();
            yield return new WaitForSeconds(actionStep.preShowDelay);
        }
        
        actionStep.actionShow();

        if (actionStep.isNotLockOneClick)
        {
            // Clearing the static hook keeps a leftover one-click handler from advancing the chain
            // while this step waits on a real button.
            _onButtonClick = null;

            if (!actionStep.isAddEventToTargetButton)
            {
                Button targetButton = actionStep.getTargetButton();
                actionStep.targetButton = targetButton;
                actionStep.onTargetBtnClick = () =>
                {
                    ShowActionStepRootObjImg(actionStep);
                    actionStep.actionClick();
                    RemoveEventFromTargetButton(actionStep);
                    StartCoroutine(ChangeTutActionStepRoutine(actionStep));
                }; 
                targetButton.onClick.AddListener(actionStep.onTargetBtnClick);
                actionStep.isAddEventToTargetButton = true;
            }
        }
        else
        {
            // The handler clears the slot before doing anything else, so a second OnButtonClick
            // before the next step is shown is ignored.
            _onButtonClick = () =>
            {
                _onButtonClick = null;
                ShowActionStepRootObjImg(actionStep);
                actionStep.actionClick();
                StartCoroutine(ChangeTutActionStepRoutine(actionStep));
            };    
        }
    }

    void ShowActionStepRootObjImg(TutStepAction actionStep)
    {
        if (actionStep.rootObjImg != null)
        {
            actionStep.rootObjImg.enabled = true;
        }
    }
    
    /// <summary>
    /// Needs targetButton to have been set, which happens only when the step ran through the
    /// button-listener path.
    /// </summary>
    void RemoveEventFromTargetButton(TutStepAction actionStep)
    {
        actionStep.targetButton.onClick.RemoveListener(actionStep.onTargetBtnClick);
        actionStep.isAddEventToTargetButton = false;
    }

    /// <summary>
    /// WaitForSeconds counts scaled time. Every chain shown waits 0.1 s here, and a null
    /// nextStepAction ends the chain.
    /// </summary>
    IEnumerator ChangeTutActionStepRoutine(TutStepAction actionStep)
    {
        yield return new WaitForSeconds(actionStep.delayToNext);
        if (actionStep.nextStepAction != null)
        {
            RunTutActionStep(actionStep.nextStepAction);
        }
    }

    #endregion
}
