/*
 * Runs the tower upgrade screen, which has a tower list in a scroll snap controlled by tabs of 4,
 * 4 and 5 entries, and a detail view that builds one row per tower level. Show records which menu
 * it came from, initialises the list, and forces tab 0 and the list view without click sounds.
 * Each tower entry is locked unless its prefab ID is in TowerCanBuy. It is marked ready when its
 * next price fits the current gold or diamonds. Buying in a row calls ReloadData(true), which
 * rebuilds the rows and refreshes ready marks here and on the confirm and map select screens.
 */
using System.Collections.Generic;
using TDTK;
using UnityEngine;
using UnityEngine.UI;

public class newUpgrade : MonoBehaviour
{
    public GameObject UpgradePanel;
    public HorizontalScrollSnap SnapController;
    public Image[] Tabs;
    public Sprite normalButtonSprite;
    public Sprite ChosenButtonSprite;
    /// <summary>
    /// Index of the highlighted tab. It starts at 0, and InitData marks that tab chosen before any
    /// tab switch.
    /// </summary>
    private int CurrentID;

    //Tower Ready Sprites
    [Header("Tower Detail 2")]
    public Sprite[] ButtonTypeBGSprites;
    public Sprite[] ReadyTypeSprites;

    //Detail Object
    public GameObject ScrollViewDetail;
    public Image TowerImage;
    public Image ReadyImage;
    public RawImage TowerIcon;
    public TMPro.TextMeshProUGUI ReadyText;
    public TMPro.TextMeshProUGUI TowerNameText;
    public TMPro.TextMeshProUGUI TowerDetailText;
    public Sprite[] LevelIconSprites;
    public Sprite[] ButtonLevelStatus;
    public GameObject ButtonLevelPrefab;
    /// <summary>
    /// When true, leaving the open detail view clears this flag, shows the shop and hides this
    /// panel.
    /// </summary>
    public bool isGoFromShop = false;

    private DataController _DataController;
    public static newUpgrade instance;
    /// <summary>
    /// Number of tower entries per tab, in tab order; TabButtonClick sums the counts before a tab
    /// to find its first entry.
    /// </summary>
    private int[] numberPerIndex = { 4, 4, 5 };
    /// <summary>
    /// Menu that the back button returns to from the list view; it is reset to none after
    /// returning.
    /// </summary>
    private DataController.MenuScene PreviousScene;
    /// <summary>
    /// While true, TabButtonClick and BackToScrollTowers skip their click sound, so navigation done
    /// by code is silent.
    /// </summary>
    private bool isDefaultShow = false;
    private TowerMapData currentData;

    //Tower Unlock Detail
    //Tower Data References
    [Header("Tower Detail 1")]
    public List<NewUpgradeData> TowerDataDetail1 = new List<NewUpgradeData>();
    /// <summary>
    /// Level rows from the last detail build, destroyed before each rebuild.
    /// </summary>
    List<GameObject> objectInstaniate = new List<GameObject>();

    //Button Level Texts
    string LockText = "Locked";
    string FreeText = "Free";
    string CompleteText = "Completed";

    string goldText = "<sprite=4>";
    string gemText = "<sprite=6>";

    void Awake()
    {
        instance = this;
       
    }

    void Start()
    {
        UpgradePanel.SetActive(false);
    }

    public void Show()
    {
        // The previous scene is recorded only when this is not already the current menu and the
        // stored one is neither map select nor confirm. A stored return target of those kinds is
        // therefore kept until BackButtonClick resets it to none.
        if (DataController.Instance().CurrentMenuScene != DataController.MenuScene.upgrade)
        {
            if (PreviousScene != DataController.MenuScene.mapSelect && PreviousScene != DataController.MenuScene.confirm)
            {
                PreviousScene = DataController.Instance().CurrentMenuScene;
                DataController.Instance().CurrentMenuScene = DataController.MenuScene.upgrade;
            }
        }
        
        UpgradePanel.transform.localPosition = Vector3.zero;
        UpgradePanel.SetActive(true);
        InitData();

        isDefaultShow = true;
        TabButtonClick(0);

        // TabButtonClick clears the flag on its way out, so it is set again to keep this second
        // BackToScrollTowers silent.
        isDefaultShow = true;
        BackToScrollTowers();
        isDefaultShow = false; //In order to not play the sound, force update Status only
    }

    void InitData()
    {
        _DataController = DataController.Instance();

        SnapController.Init(numberPerIndex);
        // Marks the remembered tab chosen here, because UpdateCurrentIDTab only swaps sprites when
        // the tab changes.
        Tabs[CurrentID].sprite = ChosenButtonSprite;

        InitReadyObject();
    }

    /// <summary>
    /// Makes two passes over the tower entries. The first locks each entry whose prefab ID is
    /// absent from TowerCanBuy. The second initialises each entry with whether its next price is
    /// affordable and with its current unlock level, which is -1 if the tower is not owned.
    /// </summary>
    public void InitReadyObject()
    {
        int currentGoldCount = _DataController._UserData.GoldCount;
        int currentGemCount = _DataController._UserData.DiamondCount;

        //Update lock and unlock TowerDetail2
        for (int i=0; i< TowerDataDetail1.Count; i++)
        {
            bool isLocked = true;

            for (int t=0; t< _DataController._UserData.TowerCanBuy.Count; t++)
            {
                if (TowerDataDetail1[i].TowerData._UnitTower.prefabID == _DataController._UserData.TowerCanBuy[t])
                {
                    isLocked = false;
                    break;
                }
            }

            TowerDataDetail1[i].SetLock(isLocked);
        }

        //Update default state TowerDetail2
        for (int i = 0; i < TowerDataDetail1.Count; i++)
        {

            //Case Gem
            if (getGoldUpgradeTowerData(TowerDataDetail1[i].TowerData) < 0)
            {
                // A negative price is a diamond cost, compared against diamonds by its absolute
                // value.
                if (currentGemCount >= Mathf.Abs(getGoldUpgradeTowerData(TowerDataDetail1[i].TowerData)))
                {
                    TowerDataDetail1[i].Init(true, getCurrentLevel(TowerDataDetail1[i].TowerData));
                }
                else
                {
                    TowerDataDetail1[i].Init(false, getCurrentLevel(TowerDataDetail1[i].TowerData));
                }
            }
            else
            {
                // Towers that are not buyable or have no further level get 9999999 from
                // getGoldUpgradeTowerData, and that value is compared here like any other gold
                // price.
                if (currentGoldCount >= getGoldUpgradeTowerData(TowerDataDetail1[i].TowerData))
                {
                    TowerDataDetail1[i].Init(true, getCurrentLevel(TowerDataDetail1[i].TowerData));
                }
                else
                {
                    TowerDataDetail1[i].Init(false, getCurrentLevel(TowerDataDetail1[i].TowerData));
                }
            }

        }
    }

    /// <summary>
    /// Returns true as soon as any tower's next price fits the current gold or diamonds, using the
    /// same sign rule as InitReadyObject. It fetches DataController itself because _DataController
    /// is otherwise set only by InitData, which may not have run yet.
    /// </summary>
    public bool IsAvailableUpgrade()
    {
        _DataController = DataController.Instance();

        int currentGoldCount = _DataController._UserData.GoldCount;
        int currentGemCount = _DataController._UserData.DiamondCount;

        for (int i = 0; i < TowerDataDetail1.Count; i++)
        {
            //Case Gem
            if (getGoldUpgradeTowerData(TowerDataDetail1[i].TowerData) < 0)
            {
                if (currentGemCount >= Mathf.Abs(getGoldUpgradeTowerData(TowerDataDetail1[i].TowerData)))
                {
                       return true;
                }
            }
            else
            {
                if (currentGoldCount >= getGoldUpgradeTowerData(TowerDataDetail1[i].TowerData))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the price of the tower's next level. That is PriceList[0] when the tower is buyable
    /// but not owned, PriceList[UnlockLevel + 1] when it is owned, and 9999999 when it is missing
    /// from TowerCanBuy or has no further level. Example: UnlockLevel 1 with three prices returns
    /// PriceList[2], while UnlockLevel 2 returns 9999999 because 3 is not below the count.
    /// </summary>
    int getGoldUpgradeTowerData(TowerMapData data)
    {
        bool isCanBuy = false;
        for (int j = 0; j < _DataController._UserData.TowerCanBuy.Count; j++)
        {
            if (data._UnitTower.prefabID == _DataController._UserData.TowerCanBuy[j])
            {
                isCanBuy = true;
                break;
            }
        }

        if (!isCanBuy)
        {
            return 9999999;
        }

        for (int i=0; i< _DataController._UserData.TowerUnlocked.Count; i++)
        {
            if (_DataController._UserData.TowerUnlocked[i].IDPrefab == data._UnitTower.prefabID)
            {
                if (_DataController._UserData.TowerUnlocked[i].UnlockLevel + 1 < data.PriceList.Count)
                {
                    return data.PriceList[_DataController._UserData.TowerUnlocked[i].UnlockLevel + 1];
                }
                else
                {
                    return 9999999;
                }
            }
        }

        return data.PriceList[0];
    }

    /// <summary>
    /// Returns the stored UnlockLevel of the owned tower, or -1 when it has no entry in
    /// TowerUnlocked.
    /// </summary>
    int getCurrentLevel(TowerMapData data)
    {
        for (int i = 0; i < _DataController._UserData.TowerUnlocked.Count; i++)
        {
            if (_DataController._UserData.TowerUnlocked[i].IDPrefab == data._UnitTower.prefabID)
            {
                return _DataController._UserData.TowerUnlocked[i].UnlockLevel;
            }
        }
        return -1;
    }

    public void Hide()
    {
        UpgradePanel.SetActive(false);
    }

    /// <summary>
    /// On the shop path, closing an open detail view returns to the shop. Otherwise a press in the
    /// detail view goes back to the list. A press in the list returns to the recorded previous
    /// menu, clears that record and hides this panel.
    /// </summary>
    public void BackButtonClick()
    {
        EVROVIA.TD.SoundManager.Instance.PlayCancelClick();
        TutorialManager.OnButtonClick();

        if (isGoFromShop)
        {
            if (ScrollViewDetail.activeSelf)
            {
                ScrollViewDetail.SetActive(false);

                Debug.Log("BackToScrollTowers");
                if (instance.isGoFromShop)
                {
                    instance.isGoFromShop = false;
                    newShop.instance.Show();
                    instance.Hide();
                }
            }
        }
        else
        {

            if (!SnapController.gameObject.activeSelf)
            {
                isDefaultShow = true;
                BackToScrollTowers();
                isDefaultShow = false;
            }
            else
            {
                if (PreviousScene == DataController.MenuScene.confirm)
                {
                    newConfirm.instance.Show(-1, -1, -1);
                }
                else if (PreviousScene == DataController.MenuScene.mapSelect)
                {
                    MapSelectController.instance.Show();
                }
                else if (PreviousScene == DataController.MenuScene.shop)
                {
                    newShop.instance.Show();
                }
                PreviousScene = DataController.MenuScene.none;
                Hide();

            }
        }
    }

    /// <summary>
    /// Returns to the list view silently, then passes the tab's first entry index to JumpToIndex;
    /// for example, tab 2 starts at 4 + 4 = 8. ID must be a valid index into Tabs and no larger
    /// than the length of numberPerIndex.
    /// </summary>
    public void TabButtonClick(int ID)
    {
        if (!isDefaultShow)
        {
            EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
        }

        isDefaultShow = true;
        BackToScrollTowers();
        isDefaultShow = false;

        int ObjectID = 0;
        for (int i = 0; i < ID; i++)
        {
            ObjectID += numberPerIndex[i];
        }
        SnapController.JumpToIndex(ObjectID, ID);
        UpdateCurrentIDTab(ID);
    }

    /// <summary>
    /// Moves the chosen sprite from the old tab to the new one; selecting the same tab changes
    /// nothing.
    /// </summary>
    public void UpdateCurrentIDTab(int ID)
    {
        if (ID != CurrentID)
        {
            Tabs[CurrentID].sprite = normalButtonSprite;
            Tabs[ID].sprite = ChosenButtonSprite;

            CurrentID = ID;
        }
    }

    //Detail 2
    public void GotoScrollDetail(TowerMapData data)
    {
        TutorialManager.OnButtonClick();

        SnapController.gameObject.SetActive(false);
        ScrollViewDetail.SetActive(true);
        // The tower is remembered so that ReloadData can rebuild the same detail after a purchase.
        currentData = data;
        ReloadData();

    }

    /// <summary>
    /// Requires currentData, which GotoScrollDetail sets. With true it also refreshes ready marks
    /// here and on the confirm and map select screens, which a purchase needs because the balance
    /// changed.
    /// </summary>
    public void ReloadData(bool isInitReadyObject = false)
    {
        InitDataDetail(currentData);
        if (isInitReadyObject)
        {
            InitReadyObject();
            newConfirm.instance.InitReadyObject();
            MapSelectController.instance.InitReadyObject();
        }
    }

    /// <summary>
    /// Shows the list and hides the detail view; the shop return path runs only when the detail
    /// view was open.
    /// </summary>
    public void BackToScrollTowers()
    {
        if (!isDefaultShow)
        {
            EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
        }

        if (!SnapController.gameObject.activeSelf)
        {
            SnapController.gameObject.SetActive(true);
        }
 
        if (ScrollViewDetail.activeSelf)
        {
            ScrollViewDetail.SetActive(false);

            Debug.Log("BackToScrollTowers");
            if (instance.isGoFromShop)
            {
                instance.isGoFromShop = false;
                newShop.instance.Show();
                instance.Hide();
            }
        }
    }

    /// <summary>
    /// Rebuilds the detail view for one tower. It applies the sprites and font materials for the
    /// tower's attribute type, fills the name, text and icon, destroys the old rows and creates one
    /// row per entry in the tower's stats. PriceList and LevelIconSprites need at least as many
    /// entries as stats.
    /// </summary>
    void InitDataDetail(TowerMapData Towerdata)
    {
        switch (Towerdata.Type)
        {
            case CreepMapDataBlock.AttributeType.Radiant:

                TowerImage.sprite = ButtonTypeBGSprites[0];
                ReadyImage.sprite = ReadyTypeSprites[0];
                TowerDetailText.fontMaterial = newFontManager.instance.LightsFonts[0];

                ReadyText.fontMaterial = newFontManager.instance.MediumFonts[0];
                TowerNameText.fontMaterial = newFontManager.instance.MediumFonts[0];
                break;
            case CreepMapDataBlock.AttributeType.Magnetic:

                TowerImage.sprite = ButtonTypeBGSprites[1];
                ReadyImage.sprite = ReadyTypeSprites[1];
                TowerDetailText.fontMaterial = newFontManager.instance.LightsFonts[1];

                ReadyText.fontMaterial = newFontManager.instance.MediumFonts[1];
                TowerNameText.fontMaterial = newFontManager.instance.MediumFonts[1];
                break;
            case CreepMapDataBlock.AttributeType.Photon:

                TowerImage.sprite = ButtonTypeBGSprites[2];
                ReadyImage.sprite = ReadyTypeSprites[2];
                TowerDetailText.fontMaterial = newFontManager.instance.LightsFonts[2];

                ReadyText.fontMaterial = newFontManager.instance.MediumFonts[2];
                TowerNameText.fontMaterial = newFontManager.instance.MediumFonts[2];
                break;
            // Other attribute types keep whatever sprites and fonts the previous tower set.
            default:
                break;

        }

        TowerIcon.texture = Towerdata.IconShop;
        // Sizes the icon to the texture's own pixel size.
        TowerIcon.SetNativeSize();

        TowerNameText.text = Towerdata.NameInGame;
        TowerDetailText.text = Towerdata.TextInfo;

        Transform content = ScrollViewDetail.GetComponent<ScrollRect>().content.transform;

        for (int d = 0; d < objectInstaniate.Count; d++)
        {
            Destroy(objectInstaniate[d]);
        }
        objectInstaniate.Clear();

        // Index into TowerUnlocked, or -1 when the tower is not owned yet.
        int UnlockTowerIndex = -1;

        for (int i = 0; i < _DataController._UserData.TowerUnlocked.Count; i++)
        {
            if (_DataController._UserData.TowerUnlocked[i].IDPrefab == Towerdata._UnitTower.prefabID)
            {
                UnlockTowerIndex = i;
                break;
            }
        }

        for (int i = 0; i < Towerdata._UnitTower.stats.Count; i++)
        {
            GameObject InstanObject = Instantiate(ButtonLevelPrefab);
            InstanObject.transform.SetParent(content);
            // Position and scale are reset after parenting so the row sits at the content's origin
            // at unit scale.
            InstanObject.transform.localPosition = Vector3.zero;
            InstanObject.transform.localScale = Vector3.one;

            // Attributes
            Sprite ButtonStatusSprite = ButtonLevelStatus[2];
            // Rows default to locked. The status sprite index is 0 for completed, 1 for buyable
            // and 2 for locked, while ButtonType uses 0 for locked, 1 for completed and 2 for
            // buyable.
            string ButtonStatusText = LockText;
            int ButtonType = 0;
            int ButtonCost = Towerdata.PriceList[i];

            // For an owned tower, levels up to UnlockLevel are completed, the next level is
            // buyable with its price shown, and later ones stay locked. Example: UnlockLevel 1
            // over four levels gives completed, completed, buyable, locked.
            if (UnlockTowerIndex != -1)
            {
                if (_DataController._UserData.TowerUnlocked[UnlockTowerIndex].UnlockLevel >= i)
                {
                    ButtonStatusSprite = ButtonLevelStatus[0];
                    ButtonStatusText = CompleteText;
                    ButtonType = 1;
                }
                else if (_DataController._UserData.TowerUnlocked[UnlockTowerIndex].UnlockLevel < i)
                {
                    if (_DataController._UserData.TowerUnlocked[UnlockTowerIndex].UnlockLevel == i - 1)
                    {
                        ButtonStatusSprite = ButtonLevelStatus[1];

                        // A price of 0 reads Free, a positive price is shown as gold, and a
                        // negative one as its absolute value in diamonds.
                        if (ButtonCost == 0)
                        {
                            ButtonStatusText = FreeText;
                        }
                        else
                        {
                            if (ButtonCost > 0)
                            {
                                ButtonStatusText = ButtonCost.ToString() + goldText;
                            }
                            else if (ButtonCost < 0)
                            {
                                ButtonStatusText = Mathf.Abs(ButtonCost).ToString() + gemText;
                            }

                        }

                        ButtonType = 2;
                    }
                    else
                    {
                        ButtonStatusSprite = ButtonLevelStatus[2];
                        ButtonStatusText = LockText;
                        ButtonType = 0;
                    }
                }
            }
            else
            {
                // A tower that is not owned yet can only buy level 0.
                if (i == 0)
                {
                    ButtonStatusSprite = ButtonLevelStatus[1];

                    if (ButtonCost == 0)
                    {
                        ButtonStatusText = FreeText;
                    }
                    else
                    {
                        if (ButtonCost > 0)
                        {
                            ButtonStatusText = ButtonCost.ToString() + goldText;
                        }
                        else if (ButtonCost < 0)
                        {
                            ButtonStatusText = Mathf.Abs(ButtonCost).ToString() + gemText;
                        }

                    }

                    ButtonType = 2;
                }
                else
                {
                    ButtonStatusSprite = ButtonLevelStatus[2];
                    ButtonStatusText = LockText;
                    ButtonType = 0;
                }
            }

            UnitTower UnitData = Towerdata._UnitTower;

            float _cost = UnitData.GetCostShop(i);
            // Multiplying by 100, casting to int and dividing truncates to two decimals, so
            // 12.3456 becomes 12.34.
            _cost = ((int)(_cost * 100)) / 100f;

            float _dps = 0;
            float _range = UnitData.GetRange();
            _range = ((int)(_range * 100)) / 100f;


            // Standard and Gatling towers show DPS as max damage over cooldown. Example: 50 / 0.5 =
            // 100.
            if (UnitData.type == _TowerType.Standard || UnitData.type == _TowerType.GatlingTower)
            {
                _dps = UnitData.GetDamageMaxWithLevel(i) / UnitData.GetCooldown(i);
                _dps = ((int)(_dps * 100)) / 100f;

                InstanObject.GetComponent<newLevelButtonDetail>().SetData2DPS(_dps, _range, _cost);
            }
            else if (Towerdata._UnitTower.type == _TowerType.SlowTower)
            {
                // The slow effect is scaled by 100 to show a percentage, so 0.25 shows 25.
                _dps = UnitData.GetSlowEffect(i) * 100.0f;
                _dps = ((int)(_dps * 100)) / 100f;

                InstanObject.GetComponent<newLevelButtonDetail>().SetData2DPS(_dps, _range, _cost, 1);
            }
            else if (Towerdata._UnitTower.type == _TowerType.Support)
            {
                // Buff damage is shown as a percentage in the same way.
                _dps = UnitData.GetBuffDamge(i) * 100.0f;
                _dps = ((int)(_dps * 100)) / 100f;
                InstanObject.GetComponent<newLevelButtonDetail>().SetData2DPS(_dps, _range, _cost, 2);
            }
            else if (Towerdata._UnitTower.type == _TowerType.ChannelingTower)
            {
                // Channeling DPS is max damage divided by the time per charge.
                _dps = UnitData.GetChanneling(i).maxDmg / UnitData.GetChanneling(i).timePerCharge;
                InstanObject.GetComponent<newLevelButtonDetail>().SetData2DPS(_dps, _range, _cost);
            }
           
            // SetData runs after SetData2DPS and ends by showing the first face of the row.
            InstanObject.GetComponent<newLevelButtonDetail>().SetData(Towerdata._UnitTower.prefabID, i, LevelIconSprites[i], ButtonStatusSprite, ButtonStatusText, ButtonCost, ButtonType);

            objectInstaniate.Add(InstanObject);
        }
    }
}
