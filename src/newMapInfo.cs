/*
 * Fills a map info panel from the map that DataController reports as current. It shows the name,
 * info text, preview and starting energy, highlights the tab for the current hard mode, and adds
 * one creep row per creep type, locked unless the user has unlocked its prefab ID. Show and Hide
 * swap this panel with the gold tab and the confirm panel. Choosing a creep opens a detail panel
 * and a 3D camera showing a model cached per creep data block, which horizontal drags rotate. The
 * left and right buttons fling the creep scroll list.
 */
using EVROVIA.TD;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class newMapInfo : MonoBehaviour
{
    public GameObject MapInfoPanel;
    public TextMeshProUGUI InfoText;
    public TextMeshProUGUI MapNameText;

    public TextMeshProUGUI GoldStartText;

    public RawImage PreviewMap;
    public Sprite[] PlayModeSprites;

    public Image[] PlayModeImages;
    public TextMeshProUGUI[] PlayModeTexts;
    public GameObject CreepDataPrefab;
    public ScrollRect ScrollRectCreeps;
    public Transform ParentCreepDataTrans;

    public TextMeshProUGUI MonsteInfoNameText;
    public TextMeshProUGUI[] MonsteInfoText;

    public GameObject Camera3D;

    public Transform PosModelCreep;
    public GameObject PanelCreepInfo;

    /// <summary>
    /// Caches one model per creep data block, so showing the same creep again reactivates it
    /// instead of instantiating another. Entries are only ever added.
    /// </summary>
    Dictionary<CreepMapDataBlock, GameObject> ListCreep = new Dictionary<CreepMapDataBlock, GameObject>();

    /// <summary>
    /// The model now on show. It stays null until Show3DCreepObject first runs.
    /// </summary>
    GameObject CurrentGameobject;

    public static newMapInfo instance;

    protected void Awake()
    {
        instance = this;
    }


    // Use this for initialization
    void Start()
    {
        Camera3D.SetActive(false);
        MapInfoPanel.SetActive(false);
        PanelCreepInfo.SetActive(false);
    }

    /// <summary>
    /// Last map and hard mode built into the panel. InitData rebuilds only when the current map
    /// differs by reference or the hard mode changed.
    /// </summary>
    private MapDataBlock currentMapdata;
    private int currentHardMode;

    public void BackButtonClick()
    {
        Hide();

        SoundManager.Instance.PlayCancelClick();
    }

    public void Show()
    {
        // The menu scene is recorded before InitData builds the panel.
        DataController.Instance().CurrentMenuScene = DataController.MenuScene.mapInfo;
        MapInfoPanel.transform.localPosition = Vector3.zero;
        MapInfoPanel.SetActive(true);

        InitData();

        // Both are hidden while this panel is open, and Hide shows them again.
        GoldTabController.instance.Hide();
        newConfirm.instance.Hide();
    }

    public void Hide()
    {
        MapInfoPanel.SetActive(false);
        GoldTabController.instance.Show();

        newConfirm.instance.Show(-1, -1, -1);
    }

    void InitData()
    {
        // Same map and hard mode as last time keeps the texts, mode images and creep list.
        if (currentMapdata == DataController.GetCurrentMapData() && currentHardMode == DataController.Instance().CurrentHardMode)
            return;

        // These are stored before any text is built, so the next Show with the same map and mode
        // skips the rebuild.
        currentMapdata = DataController.GetCurrentMapData();
        currentHardMode = DataController.Instance().CurrentHardMode;

        InfoText.text = currentMapdata.InfoText;
        MapNameText.text = currentMapdata.Name;

        // image
        PreviewMap.texture = currentMapdata.MapPreview;

        // Modes 0 and 1 swap which tab gets sprite 0 (resized to native size) and font material 3.
        // Any other mode leaves the tabs as they were last set.
        if (DataController.Instance().CurrentHardMode == 0)
        {
            PlayModeImages[0].sprite = PlayModeSprites[0];
            PlayModeImages[0].SetNativeSize();

            PlayModeImages[1].sprite = PlayModeSprites[1];

            PlayModeTexts[0].material = newFontManager.instance.LightsFonts[3];
            PlayModeTexts[1].material = newFontManager.instance.LightsFonts[4];
        }
        else if (DataController.Instance().CurrentHardMode == 1)
        {
            PlayModeImages[0].sprite = PlayModeSprites[1];

            PlayModeImages[1].sprite = PlayModeSprites[0];
            PlayModeImages[1].SetNativeSize();

            PlayModeTexts[0].material = newFontManager.instance.LightsFonts[4];
            PlayModeTexts[1].material = newFontManager.instance.LightsFonts[3];

        }

        // <sprite=8> is a TextMesh Pro inline tag that draws sprite index 8 from the assigned
        // sprite asset after the number.
        GoldStartText.text = "Starting Energy: " + currentMapdata.GoldStart + " <sprite=8>";

        // Destroy is deferred to the end of the frame, so removing the old rows does not disturb
        // this loop over the children.
        foreach (Transform tran in ParentCreepDataTrans)
        {
            Destroy(tran.gameObject);
        }

        for (int i = 0; i < currentMapdata.CreepsPrefabTypes.Count; i++)
        {
            var obj = Instantiate(CreepDataPrefab);
            // SetParent keeps the world transform by default, so local position and scale are
            // reset afterwards to sit the row inside the container.
            obj.transform.SetParent(ParentCreepDataTrans);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            bool isLocked = true;

            // A creep counts as unlocked only if its PrefabID is in the user's CreepIDUnlocked
            // list.
            if (DataController.Instance()._UserData.CreepIDUnlocked.Contains(currentMapdata.CreepsPrefabTypes[i].PrefabID))
            {
                isLocked = false;
            }

            obj.GetComponent<newCreepData>().SetCreepData(currentMapdata.CreepsPrefabTypes[i], isLocked);
        }

    }

    public void BackGroundClick()
    {
        SoundManager.Instance.PlayCancelClick();

        if(PanelCreepInfo.activeSelf)
        {
            // Closing the detail panel and turning off the 3D camera together returns the view to
            // the creep list.
            PanelCreepInfo.SetActive(false);
        }

        Camera3D.SetActive(false);
    }

    public void ShowCreepInfo(CreepMapDataBlock CreepMapDataBlockData)
    {
        Camera3D.SetActive(true);

        PanelCreepInfo.SetActive(true);

        PanelCreepInfo.transform.localPosition = Vector3.zero;

        MonsteInfoNameText.text = CreepMapDataBlockData.NameInGame;

        // Only entries 2, 4 and 5 of MonsteInfoText are written here, so the others keep whatever
        // they already show.
        setColorAttribute(MonsteInfoText[2], CreepMapDataBlockData.Resistance);

        MonsteInfoText[4].text = CreepMapDataBlockData.EffectName;
        MonsteInfoText[5].text = CreepMapDataBlockData.Effect;

        Show3DCreepObject(CreepMapDataBlockData);
    }

    /// <summary>
    /// Wraps the rank name in a rich-text colour tag: grey for Normal, yellow for Elite. Any other
    /// rank leaves the text unchanged.
    /// </summary>
    void setColorRank(TextMeshProUGUI text, CreepMapDataBlock.RankType type)
    {
        if (type == CreepMapDataBlock.RankType.Normal)
            text.text = "<color=#c0c0c0ff>" + type.ToString() + "</color>";
        else if (type == CreepMapDataBlock.RankType.Elite)
            text.text = "<color=#ffff00ff>" + type.ToString() + "</color>";
    }

    /// <summary>
    /// Magnetic is green, Radiant red and Photon blue. Any other attribute is written without a
    /// colour tag.
    /// </summary>
    void setColorAttribute(TextMeshProUGUI text, CreepMapDataBlock.AttributeType type)
    {
        if (type == CreepMapDataBlock.AttributeType.Magnetic)
            text.text = "<color=#00ff00ff>" + type.ToString() + "</color>";
        else if (type == CreepMapDataBlock.AttributeType.Radiant)
            text.text = "<color=#ff0000ff>" + type.ToString() + "</color>";
        else if (type == CreepMapDataBlock.AttributeType.Photon)
            text.text = "<color=#0000ffff>" + type.ToString() + "</color>";
        else
            text.text = type.ToString();
    }

    void Show3DCreepObject(CreepMapDataBlock CreepMapDataBlockData)
    {
        if (CurrentGameobject != null)
        {
            // The earlier model is deactivated, not destroyed, so it stays in ListCreep for reuse.
            CurrentGameobject.SetActive(false);
        }

        GameObject creepObj;
        if (ListCreep.TryGetValue(CreepMapDataBlockData, out creepObj))
        {
            creepObj.SetActive(true);
            CurrentGameobject = creepObj;
        }
        else
        {
            var obj = Instantiate(CreepMapDataBlockData.CreepMapRendererPrefab);
            obj.transform.SetParent(PosModelCreep);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
            // Copies the prefab's own local scale, because parenting with the world transform kept
            // would otherwise change it.
            obj.transform.localScale = CreepMapDataBlockData.CreepMapRendererPrefab.transform.localScale;
            ListCreep.Add(CreepMapDataBlockData, obj);

            CurrentGameobject = obj;
        }
    }

    Vector3 _rotation = Vector3.zero;
    /// <summary>
    /// Each drag event turns the model about its local Y axis by the negated horizontal pointer
    /// delta in degrees. For example, a 10-pixel drag to the right rotates it by -10 degrees.
    /// </summary>
    public void OnDrag(PointerEventData data)
    {
        _rotation.y = -data.delta.x;
        CurrentGameobject.transform.Rotate(_rotation);
    }

    public void RightButtonClick()
    {
        SoundManager.Instance.PlayNormalClick();

        // The position is kept just inside 0 to 1 (for example, 1 becomes 0.9999). Then a leftward
        // content velocity scrolls the list toward its right end.
        ScrollRectCreeps.horizontalNormalizedPosition = Mathf.Clamp(ScrollRectCreeps.horizontalNormalizedPosition, 0.0001f, 0.9999f);
        ScrollRectCreeps.velocity = new Vector2(-1000, 0);
    }

    public void LeftButtonClick()
    {
        SoundManager.Instance.PlayNormalClick();

        ScrollRectCreeps.horizontalNormalizedPosition = Mathf.Clamp(ScrollRectCreeps.horizontalNormalizedPosition, 0.0001f, 0.9999f);
        // The same clamp is applied, with a rightward velocity that scrolls toward the left end.
        ScrollRectCreeps.velocity = new Vector2(1000, 0);
    }
}
