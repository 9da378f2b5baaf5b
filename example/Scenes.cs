using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using EVROVIA.TD;
using LaireonGames;
using TDTK;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene as it is loaded, as a saved scene would hold it: the menu scene with every
/// menu component on its own object, and a map scene for any map.
/// </summary>
public static class Scenes
{
    static readonly List<GameObject> prefabs = new List<GameObject>();
    static Transform canvas;

    public static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        prefabs.Clear();
        canvas = Obj("Canvas", null).transform;
        canvas.gameObject.AddComponent<Canvas>();
        if (scene.name == "Menu") BuildMenu();
        else BuildMap(scene.name);
        FillUnset();
    }

    #region Helpers

    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    /// <summary>A UI element of this size at this position in its parent, hit by the pointer.</summary>
    static T Ui<T>(string name, Transform parent, float x, float y, float width, float height) where T : Graphic, new()
    {
        T graphic = Add<T>(name, parent);
        graphic.rectTransform.localPosition = new Vector3(x, y, 0);
        graphic.rectTransform.sizeDelta = new Vector2(width, height);
        return graphic;
    }

    static Button Btn(string name, Transform parent, UnityEngine.Object target, string method, object arg = null)
    {
        Button button = Obj(name, parent).AddComponent<Button>();
        button.gameObject.AddComponent<Image>();
        button.onClick.AddPersistentListener(target, method, arg);
        return button;
    }

    /// <summary>Diamond boxes 1 to 3: each asks the store for its product and grants it only when the store answers paid.</summary>
    static void Boxes(string name, Transform parent, params Action[] grants)
    {
        for (int i = 0; i < 3; i++)
        {
            string product = "diamond_box" + (i + 1);
            Action granted = grants[i];
            Button button = Obj(name + (i + 1), parent).AddComponent<Button>();
            button.gameObject.AddComponent<Image>();
            button.onClick.AddListener(() => Singleton<ServicesManager>.Instance.iapService.PurchaseProduct(product, paid => { if (paid) granted(); }));
        }
    }

    static GameObject Prefab(string name)
    {
        GameObject go = GameData.Prefab(name);
        prefabs.Add(go);
        return go;
    }

    static T Prefab<T>(string name) where T : Component, new()
    {
        return Prefab(name).AddComponent<T>();
    }

    static EnhancedScroller Scroller(string name, Transform parent, float width)
    {
        EnhancedScroller scroller = Add<EnhancedScroller>(name, parent);
        ((RectTransform)scroller.transform).sizeDelta = new Vector2(width, 200);
        return scroller;
    }

    static Slider Slider(string name, Transform parent, UnityEngine.Object target, string method)
    {
        Slider slider = Add<Slider>(name, parent);
        slider.onValueChanged.AddPersistentListener(target, method);
        return slider;
    }

    /// <summary>
    /// Every serialized reference of the project's components still unset gets a new child object
    /// named after the field (arrays get eight), and every asset reference a blank placeholder.
    /// </summary>
    static void FillUnset()
    {
        Assembly game = typeof(DataController).Assembly;
        List<MonoBehaviour> behaviours = Engine.Scene().Concat(prefabs.SelectMany(p => p.GetComponentsInChildren<Transform>().Select(t => t.gameObject)))
            .SelectMany(go => go.GetComponents<MonoBehaviour>()).Where(b => b.GetType().Assembly == game).ToList();
        foreach (MonoBehaviour b in behaviours)
            foreach (FieldInfo f in b.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(b) == null) Fill(b, f, b.transform);
    }

    /// <summary>These fields of a component get their new child objects under the panel they belong to.</summary>
    static void FillUnder(Component owner, Transform panel, params string[] fields)
    {
        foreach (string name in fields) Fill(owner, owner.GetType().GetField(name), panel);
    }

    static void Fill(Component owner, FieldInfo f, Transform parent)
    {
        if (f.FieldType.IsArray)
        {
            Type element = f.FieldType.GetElementType();
            Array array = Array.CreateInstance(element, 8);
            for (int i = 0; i < 8; i++) array.SetValue(Placeholder(element, f.Name + "[" + i + "]", parent), i);
            f.SetValue(owner, array);
        }
        else
        {
            f.SetValue(owner, Placeholder(f.FieldType, f.Name, parent));
        }
    }

    static object Placeholder(Type type, string name, Transform parent)
    {
        if (type == typeof(GameObject)) return Obj(name, parent);
        if (type == typeof(Transform) || type == typeof(RectTransform)) return Obj(name, parent).transform;
        if (type == typeof(Texture) || type == typeof(Texture2D)) return GameData.Texture(name);
        if (type == typeof(Sprite)) return Sprite.Create(GameData.Texture(name), new Rect(0, 0, 64, 64), Vector2.zero);
        if (type == typeof(Material)) return new Material { name = name };
        if (type == typeof(AudioClip)) return new AudioClip { name = name };
        if (!typeof(Component).IsAssignableFrom(type) || type.Assembly == typeof(DataController).Assembly || type.IsAbstract) return null;
        GameObject go = Obj(name, parent);
        if (type == typeof(TextStepper)) go.AddComponent<Text>();
        return go.AddComponent(type);
    }

    #endregion

    #region Menu scene

    static void BuildMenu()
    {
        DataController data = Add<DataController>("Data Controller", null);
        data.MapsFixedDataBlock = GameData.Maps;
        data._UserData = GameData.NewPlayer();
        data.LoadingTips = GameData.Tips;

        Add<SoundManager>("Sound Manager", null);
        Add<EventViewHandler>("Event View Handler", null);
        Add<newFontManager>("Font Manager", null);
        MenuController menu = Add<MenuController>("Menu Controller", null);

        TutorialManager tutorial = BuildTutorial(TutorialManager.TutScene.Menu);

        newSetting setting = Add<newSetting>("Setting", null);
        newShop shop = Add<newShop>("Shop", null);
        newUpgrade upgrade = Add<newUpgrade>("Upgrade", null);
        newMapInfo mapInfo = Add<newMapInfo>("Map Info", null);
        newConfirm confirm = Add<newConfirm>("Confirm", null);
        OptionScript options = Add<OptionScript>("Options", canvas);
        MapScrollController carousel = Add<MapScrollController>("Map Carousel", null);
        menu.mapScrollController = carousel;

        BuildMapSelect(menu, shop, setting);
        BuildConfirm(confirm, mapInfo);
        BuildMapInfo(mapInfo);
        BuildSetting(setting);
        BuildOptions(options);
        BuildShop(shop);
        BuildUpgrade(upgrade);
        BuildResourcesAndWarnings(shop, setting);
        BuildLoading();
        BuildCarousel(carousel, menu, options);
        BuildSmallBehaviours();
    }

    static void BuildMapSelect(MenuController menu, newShop shop, newSetting setting)
    {
        MapSelectController select = Add<MapSelectController>("Map Select", null);
        Add<MapDragController>("Map Drag", null);
        GameObject panel = Obj("Map Select Panel", canvas);
        select.MapSelectPanel = panel;
        select.PlanetMaps = new GameObject[2];
        select.MapCells = new newMapCell[GameData.Maps.MapsData.Count];
        for (int p = 0; p < 2; p++)
        {
            planetController planet = Ui<Image>("Planet " + (p + 1), panel.transform, 100 + 150 * p, 650, 120, 60).gameObject.AddComponent<planetController>();
            planet.index = p;
            planet.gameObject.AddComponent<Button>().onClick.AddPersistentListener(planet, "Click");
            select.PlanetMaps[p] = Obj("Planet " + (p + 1) + " Maps", panel.transform, p == 0);
        }
        for (int i = 0; i < select.MapCells.Length; i++)
        {
            Image node = Ui<Image>(GameData.Maps.MapsData[i].Name, select.PlanetMaps[i / 4].transform, 150 + 140 * i, 450, 80, 80);
            select.MapCells[i] = node.gameObject.AddComponent<newMapCell>();
            node.gameObject.AddComponent<Button>().onClick.AddPersistentListener(select.MapCells[i], "OnClick");
        }
        Button upgradeButton = Btn("Button Upgrade", panel.transform, select, "UpgradeButtonClick");
        select.UpgradeBadge = Obj("Upgrade Badge", upgradeButton.transform);
        Btn("Button Shop", panel.transform, shop, "Show");
        Btn("Button Setting", panel.transform, setting, "Show");
        Btn("Button Maps", panel.transform, menu, "ShowMaps");
    }

    static void BuildConfirm(newConfirm confirm, newMapInfo mapInfo)
    {
        Image panel = Ui<Image>("Panel Map Info", canvas, 640, 80, 800, 120);
        confirm.ConfirmPanel = panel.gameObject;
        confirm.MapNameText = Add<TextMeshProUGUI>("Map Name", panel.transform);
        confirm.UpgradeBadge = Obj("Confirm Upgrade Badge", panel.transform);
        Btn("Button Normal", panel.transform, confirm, "DifficultyButtonClick", 0);
        confirm.HardButton = Btn("Button Hard", panel.transform, confirm, "DifficultyButtonClick", 1).gameObject;
        Btn("Button Start", panel.transform, confirm, "ButtonStartClick");
        Btn("Button Info", panel.transform, mapInfo, "Show");
    }

    static void BuildMapInfo(newMapInfo mapInfo)
    {
        GameObject panel = Obj("Map Info Panel", canvas);
        mapInfo.MapInfoPanel = panel;
        mapInfo.PlayModeImages = new[] { Add<Image>("Mode Normal", panel.transform), Add<Image>("Mode Hard", panel.transform) };
        mapInfo.PlayModeTexts = new[] { Add<TextMeshProUGUI>("Mode Normal Text", panel.transform), Add<TextMeshProUGUI>("Mode Hard Text", panel.transform) };
        mapInfo.ScrollRectCreeps = Add<ScrollRect>("Creeps Scroll", panel.transform);
        mapInfo.ParentCreepDataTrans = Obj("Creeps", mapInfo.ScrollRectCreeps.transform).transform;
        mapInfo.Camera3D = Obj("Map Info Camera", null);
        mapInfo.PosModelCreep = Obj("Creep Model", mapInfo.Camera3D.transform).transform;
        mapInfo.PanelCreepInfo = Obj("Creep Info Panel", panel.transform);
        FillUnder(mapInfo, panel.transform, "InfoText", "MapNameText", "GoldStartText");
        FillUnder(mapInfo, mapInfo.PanelCreepInfo.transform, "MonsteInfoNameText", "MonsteInfoText");
        Btn("Map Info Back", panel.transform, mapInfo, "BackButtonClick");
        Btn("Map Info Background", panel.transform, mapInfo, "BackGroundClick");
        Btn("Creeps Left", panel.transform, mapInfo, "LeftButtonClick");
        Btn("Creeps Right", panel.transform, mapInfo, "RightButtonClick");

        newCreepData creep = Prefab<newCreepData>("Creep Data");
        creep.gameObject.AddComponent<Image>();
        creep.gameObject.AddComponent<Button>().onClick.AddPersistentListener(creep, "OnClick");
        mapInfo.CreepDataPrefab = creep.gameObject;
    }

    static void BuildSetting(newSetting setting)
    {
        GameObject panel = Obj("Setting Panel", canvas);
        setting.SettingPanel = panel;
        setting.musicVolumeSlider = Slider("Music Slider", panel.transform, setting, "SetMusicVolume");
        setting.soundEffectsVolumeSlider = Slider("Sound Slider", panel.transform, setting, "SetSoundEffectsVolume");
        setting.VibrateButton = Btn("Button Vibrate", panel.transform, setting, "VibrationButton");
        Btn("Setting Close", panel.transform, setting, "Hide");
        Btn("Setting Background", panel.transform, setting, "BackGroundButtonClick");
        Btn("Button Tutorial", panel.transform, setting, "TutorialButton");
        Btn("Button Restore", panel.transform, setting, "RestorePurchaseButton");
        Btn("Button Reset", panel.transform, setting, "ResetDataButton");
        Btn("Button Unlock All", panel.transform, setting, "UnlockAll");
    }

    static void BuildOptions(OptionScript options)
    {
        options.mainTransition = options.gameObject.AddComponent<TransitionalObject>();
        options.musicVolumeSlider = Slider("Option Music Slider", options.transform, options, "SetMusicVolume");
        options.soundEffectsVolumeSlider = Slider("Option Sound Slider", options.transform, options, "SetSoundEffectsVolume");
        Btn("Option Close", options.transform, options, "Close");
    }

    static void BuildShop(newShop shop)
    {
        GameObject panel = Obj("Shop Panel", canvas);
        shop.ShopPanel = panel;
        shop.Tabs = new Image[5];
        for (int i = 0; i < 5; i++) shop.Tabs[i] = Btn("Shop Tab " + (i + 1), panel.transform, shop, "TabButtonClick", i).image;
        shop.SnapController = Add<HorizontalScrollSnap>("Shop Pages", panel.transform);
        shop.RailGunButton = Add<NewUpgradeData>("Legendary Rail Gun", panel.transform);
        shop.RailGunButton.TowerData = GameData.Maps.TowersData.First(t => t._UnitTower.prefabID == 20);
        Btn("Button Legendary", panel.transform, shop, "TowerLegendaryButtonClick");
        shop.DoubleGoldButton = Btn("Button Double Gold", panel.transform, shop, "DoubleGoldButtonClick");
        shop.TowerSlotButton = Btn("Button Tower Slot", panel.transform, shop, "TowerSlotButtonClick");
        Btn("Button Skill", panel.transform, shop, "SkillButtonClick");
        shop.PackButtons = new Button[3];
        shop.PackButtonTexts = new TextMeshProUGUI[3];
        shop.ImagePacks = new GameObject[3];
        shop.InfoPacks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            shop.PackButtons[i] = Btn("Button Pack " + (i + 1), panel.transform, shop, "PackButtonClick", i);
            shop.PackButtonTexts[i] = Add<TextMeshProUGUI>("Pack Text " + (i + 1), shop.PackButtons[i].transform);
            Btn("Button Gold " + (i + 1), panel.transform, shop, "GoldButtonClick", i);
            Btn("Button Gems " + (i + 1), panel.transform, shop, "DiamondButtonClick", i);
            Btn("Info Pack " + (i + 1), panel.transform, shop, "PackInfo", i);
            shop.ImagePacks[i] = Obj("Pack Image " + (i + 1), panel.transform);
            shop.InfoPacks[i] = Obj("Pack Info " + (i + 1), panel.transform, false);
        }
        shop.TextInfoDoubleGold = Obj("TextInfoDoubleGold", panel.transform, false);
        shop.TextInfoTurretSlot = Obj("TextInfoTurretSlot", panel.transform, false);
        shop.TextInfoOverLoad = Obj("TextInfoOverLoad", panel.transform, false);
        Btn("Info Double Gold", panel.transform, shop, "DoubleGoldInfo");
        Btn("Info Turret Slot", panel.transform, shop, "TurretSlotInfo");
        Btn("Info Overload", panel.transform, shop, "BigdaddyInfo");
        Btn("Shop Back", panel.transform, shop, "BackButtonClick");
    }

    static void BuildUpgrade(newUpgrade upgrade)
    {
        GameObject panel = Obj("Upgrade Panel", canvas);
        upgrade.UpgradePanel = panel;
        upgrade.SnapController = Add<HorizontalScrollSnap>("Tower Cards", panel.transform);
        foreach (TowerMapData tower in GameData.Maps.TowersData)
        {
            NewUpgradeData card = Add<NewUpgradeData>(tower.NameInGame, upgrade.SnapController.transform);
            card.TowerData = tower;
            card.gameObject.AddComponent<Image>();
            card.gameObject.AddComponent<Button>().onClick.AddPersistentListener(card, "ButtonClick");
            upgrade.TowerDataDetail1.Add(card);
        }
        upgrade.Tabs = new Image[3];
        for (int i = 0; i < 3; i++) upgrade.Tabs[i] = Btn("Upgrade Tab " + (i + 1), panel.transform, upgrade, "TabButtonClick", i).image;
        ScrollRect detail = Add<ScrollRect>("Scroll View Detail", panel.transform, false);
        detail.content = (RectTransform)Obj("Content", detail.transform).transform;
        upgrade.ScrollViewDetail = detail.gameObject;
        Btn("Button Close", panel.transform, upgrade, "BackButtonClick");

        newLevelButtonDetail level = Prefab<newLevelButtonDetail>("Level Button");
        level.gameObject.AddComponent<Image>();
        level.Detail1 = Obj("Detail1", level.transform);
        level.LevelText = Add<TextMeshProUGUI>("Level", level.Detail1.transform);
        level.ImageButtonStatus = Btn("Status Button", level.Detail1.transform, level, "ButtonBuyClick").image;
        level.ButtonStatusText = Add<TextMeshProUGUI>("Status", level.ImageButtonStatus.transform);
        level.Detail2 = Obj("Detail2", level.transform);
        level.firstTextIcons = Add<TextMeshProUGUI>("First Stat", level.Detail2.transform);
        level.infoTexts = new[] { Add<TextMeshProUGUI>("Stat 1", level.Detail2.transform), Add<TextMeshProUGUI>("Range", level.Detail2.transform), Add<TextMeshProUGUI>("Cost", level.Detail2.transform) };
        Btn("Level Info", level.transform, level, "ButtonInfoClick");
        upgrade.ButtonLevelPrefab = level.gameObject;
    }

    static void BuildResourcesAndWarnings(newShop shop, newSetting setting)
    {
        Add<GoldTabController>("Gold Tab", canvas);
        WarningController warnings = Add<WarningController>("Warnings", canvas);
        warnings.WarningDialog = Add<TransitionalObject>("Warning Dialog", warnings.transform, false);
        Transform dialog = warnings.WarningDialog.transform;
        warnings.TitleText = Add<TextMeshProUGUI>("Warning Title", dialog);
        warnings.ContentText = Add<TextMeshProUGUI>("Warning Content", dialog);
        warnings.InfoIcon = Obj("Info Icon", dialog);
        Button gold = Btn("Button Gold Shop", dialog, warnings.WarningDialog, "TriggerFadeOut");
        gold.onClick.AddPersistentListener(shop, "ShowGoldTab");
        warnings.GoldShopButton = gold.gameObject;
        Button gems = Btn("Button Gem Shop", dialog, warnings.WarningDialog, "TriggerFadeOut");
        gems.onClick.AddPersistentListener(shop, "ShowDiamondTab");
        warnings.DiamondShopButton = gems.gameObject;
        Btn("Warning OK", dialog, warnings.WarningDialog, "TriggerFadeOut");
        warnings.ThankDialog = Add<TransitionalObject>("Thank Dialog", warnings.transform, false);
        Btn("Thank OK", warnings.ThankDialog.transform, warnings.ThankDialog, "TriggerFadeOut");
        warnings.ConfirmResetDialog = Add<TransitionalObject>("Reset Dialog", warnings.transform, false);
        Btn("Reset Yes", warnings.ConfirmResetDialog.transform, setting, "ResetData");
        Btn("Reset No", warnings.ConfirmResetDialog.transform, warnings.ConfirmResetDialog, "TriggerFadeOut");
    }

    static void BuildLoading()
    {
        newLoading loading = Add<newLoading>("Loading", null);
        loading.LoadingPanel = Obj("Loading Panel", canvas);
        loading.LoadingBar = Add<Image>("Loading Bar", loading.LoadingPanel.transform);
        loading.TipText = Add<TextMeshProUGUI>("Tip", loading.LoadingPanel.transform);

        newFirstLoading first = Add<newFirstLoading>("First Loading", null);
        first.CanvasH = Obj("Canvas H", null);
        first.LoadingPanel = Btn("Splash", first.CanvasH.transform, first, "BGClick").gameObject;
        first.LoadingText = Add<TextMeshProUGUI>("Splash Text", first.LoadingPanel.transform);
        first.LoadingText.text = "Loading...";
    }

    static void BuildCarousel(MapScrollController carousel, MenuController menu, OptionScript options)
    {
        carousel.transitMapsList = Add<TransitionalObject>("Maps List", canvas, false);
        carousel.mapScroller = Scroller("Map Scroller", carousel.transitMapsList.transform, 600);
        carousel.sizeCellView = 200;
        Btn("Button Options", carousel.transitMapsList.transform, options, "Show");
        carousel.darkBG = Add<TransitionalObject>("Dark BG", canvas, false);
        carousel.transitPopupMapLock = Add<TransitionalObject>("Map Locked Popup", canvas, false);
        Btn("Map Locked OK", carousel.transitPopupMapLock.transform, carousel, "ClosePopupMapLock");
        carousel.UnlockItemController = Add<UnlockNewItemController>("Unlock New Item", null);
        TransitionalObject popup = Add<TransitionalObject>("New Item Popup", canvas, false);
        carousel.UnlockItemController.transitUnlockItem = popup;
        FillUnder(carousel.UnlockItemController, popup.transform, "TowerNamesText");
        Button ok = Btn("New Item OK", popup.transform, popup, "TriggerFadeOut");
        ok.onClick.AddPersistentListener(menu, "ShowMaps");

        MapCellView cell = Prefab<MapCellView>("Map Cell");
        cell.gameObject.AddComponent<Image>();
        cell.gameObject.AddComponent<Button>().onClick.AddPersistentListener(cell, "OnClick");
        carousel.mapCellViewPrefab = cell;

        BuildMapConfirm();
    }

    static void BuildMapConfirm()
    {
        MapConfirmControllerNew confirm = Add<MapConfirmControllerNew>("Map Confirm", null);
        MonsterInfoController monsters = Add<MonsterInfoController>("Monster Info", null);
        TowerScrollController towerShop = Add<TowerScrollController>("Tower Shop", null);
        MapConfirmControllerNew2 placement = Add<MapConfirmControllerNew2>("Placement", null);
        SelectTowerController select = Add<SelectTowerController>("Select Tower", null);

        confirm.transitConfirm = Add<TransitionalObject>("Map Confirm Panel", canvas, false);
        Transform panel = confirm.transitConfirm.transform;
        confirm.transitBorder = Add<TransitionGroup>("Confirm Border", canvas, false);
        confirm.transitInfo = Add<TransitionGroup>("Info Popup", canvas, false);
        confirm.infoText = Add<Text>("Info Text", confirm.transitInfo.transform);
        Btn("Info OK", confirm.transitInfo.transform, confirm, "OkButtonInfoPopup");
        confirm.transitPopupDiamondBoxes = Add<TransitionGroup>("Diamond Boxes", canvas, false);
        Boxes("Box ", confirm.transitPopupDiamondBoxes.transform, confirm.Box1Bought, confirm.Box2Bought, confirm.Box3Bought);
        Btn("Diamonds OK", confirm.transitPopupDiamondBoxes.transform, confirm, "OkDiamondButtonClick");
        confirm.HardTutObject = Add<TransitionalObject>("Hard Tut", panel, false);
        confirm.LoadingCine = Add<TransitionalObject>("Loading Cine", canvas, false);
        confirm.Textloading = Obj("Text Loading", canvas, false);
        confirm.transitWatchAdsButton = Btn("Button Watch Ads", panel, confirm, "ShowAdReWardButtonClick").gameObject.AddComponent<TransitionalObject>();
        for (int i = 0; i < 6; i++)
        {
            TowerSlotCellView slot = Add<TowerSlotCellView>("Slot " + (i + 1), panel);
            slot.gameObject.AddComponent<Button>().onClick.AddPersistentListener(slot, "OnClick", i);
            confirm.ListSlotCell.Add(slot);
        }
        confirm.ListItemsCreeps = Obj("Creep Slots", panel);
        confirm.towerScroller = Scroller("Tower Scroller", panel, 200);
        confirm.sizeCellView = 200;
        confirm.SelectButton = Btn("Button Select", panel, confirm, "ButtonSelectClick");
        Btn("Button Unlock", panel, confirm, "BuyUnlockButtonClick");
        Btn("Button Lifetime", panel, confirm, "BuyUnlockAllButtonClick");
        Btn("Button Play", panel, confirm, "ButtonPlayClick");
        Btn("Button Home", panel, confirm, "ButtonHomeClick");
        Btn("Towers Left", panel, confirm, "ClickLeft");
        Btn("Towers Right", panel, confirm, "ClickRight");
        Btn("Button Diamonds", panel, confirm, "BuyDiamondButtonClick");
        Btn("Button Map Data", panel, confirm, "ShowMapDataPanel");
        Btn("Button Monsters", panel, monsters, "Show");
        Btn("Button Placement", panel, placement, "Show");
        Btn("Button Tower Shop", panel, towerShop, "Show");

        TowerCellView towerCell = Prefab<TowerCellView>("Tower Cell");
        towerCell.gameObject.AddComponent<Button>().onClick.AddPersistentListener(towerCell, "Onclick");
        towerCell.image = towerCell.gameObject.AddComponent<Image>();
        confirm.towerCellViewPrefab = towerCell;
        CreepSlotCellView creepSlot = Prefab<CreepSlotCellView>("Creep Slot");
        creepSlot.gameObject.AddComponent<Button>().onClick.AddPersistentListener(creepSlot, "OnClick");
        confirm.creepSlotViewPrefab = creepSlot;
        confirm.towerSlotViewPrefab = confirm.ListSlotCell[0];

        monsters.transitMonsterInfo = Add<TransitionalObject>("Monster Info Panel", canvas, false);
        monsters.monsterScroller = Scroller("Monster Scroller", monsters.transitMonsterInfo.transform, 200);
        monsters.sizeCellView = 200;
        monsters.textIndex = Add<Text>("Monster Index", monsters.transitMonsterInfo.transform);
        Btn("Monsters Left", monsters.transitMonsterInfo.transform, monsters, "ClickLeft");
        Btn("Monsters Right", monsters.transitMonsterInfo.transform, monsters, "ClickRight");
        Btn("Monster Info Back", monsters.transitMonsterInfo.transform, monsters, "BackHome");
        monsters.monsterCellViewPrefab = Prefab<MonsterCellView>("Monster Cell");

        towerShop.transitShopPanel = Add<TransitionGroup>("Tower Shop Panel", canvas, false);
        Transform shopPanel = towerShop.transitShopPanel.transform;
        towerShop.towerScroller = Scroller("Shop Tower Scroller", shopPanel, 200);
        towerShop.sizeCellView = 200;
        TowerCellView shopCell = Prefab<TowerCellView>("Shop Tower Cell");
        shopCell.image = shopCell.gameObject.AddComponent<Image>();
        towerShop.towerCellViewPrefab = shopCell;
        towerShop.transitShop = Add<TransitionalObject>("Tower Shop Main", shopPanel);
        towerShop.transitPopupDiamondBoxes = Add<TransitionGroup>("Tower Shop Boxes", shopPanel, false);
        Boxes("Tower Shop Box ", towerShop.transitPopupDiamondBoxes.transform, towerShop.Box1Bought, towerShop.Box2Bought, towerShop.Box3Bought);
        Btn("Tower Shop Boxes OK", towerShop.transitPopupDiamondBoxes.transform, towerShop, "OkDiamondButtonClick");
        Btn("Shop Towers Left", shopPanel, towerShop, "ClickLeft");
        Btn("Shop Towers Right", shopPanel, towerShop, "ClickRight");
        Btn("Tower Shop Diamonds", shopPanel, towerShop, "BuyDiamondButtonClick");
        Btn("Tower Shop Back", shopPanel, towerShop, "BackHome");

        placement.mapConfirmNewController = confirm;
        placement.transitMapConfirm = Add<TransitionalObject>("Placement Panel", canvas, false);
        Transform placementPanel = placement.transitMapConfirm.transform;
        placement.transitBorder = Add<TransitionGroup>("Placement Border", canvas, false);
        placement.transitTowerChoose = Add<TransitionGroup>("Tower Choose", canvas, false);
        placement.transitMonsterChoose = Add<TransitionGroup>("Monster Choose", canvas, false);
        placement.MonsterPrefabInfoPos = Obj("Monster Model", placement.transitMonsterChoose.transform).transform;
        Btn("Monster Choose Back", placement.transitMonsterChoose.transform, placement, "BackShowMonsterInfo");
        Btn("Tower Choose Close", placement.transitTowerChoose.transform, placement, "ClickHideSelectTower");
        foreach (CreepMapDataBlock creep in GameData.Creeps)
        {
            CreepUIClick model = Add<CreepUIClick>("Creep " + creep.NameInGame, placementPanel, false);
            model.creepdata = creep;
            model.gameObject.AddComponent<Collider>();
            placement.ListPrefab.Add(model);
        }
        for (int i = 0; i < 6; i++)
        {
            placement.ListPointTower.Add(Obj("Tower Point " + (i + 1), placementPanel).transform);
            IndicatorUIClick indicator = Add<IndicatorUIClick>("Slot Indicator " + (i + 1), placementPanel, false);
            indicator.gameObject.AddComponent<Collider2D>();
            placement.ListIndicatorTower.Add(indicator);
        }
        Btn("Placement Back", placementPanel, placement, "BackHome");
        Btn("Placement Shop", placementPanel, placement, "ClickShopTowerUpgrade");
        Btn("Placement Play", placementPanel, placement, "ClickPlay");

        select.mapConfirmController = placement;
        select.ListTowers = Obj("Tower List", placement.transitTowerChoose.transform).transform;
        Button choice = Prefab<Button>("Tower Choice");
        choice.gameObject.AddComponent<Image>();
        Obj("Label", choice.transform).AddComponent<Text>();
        select.TowerButtonPrefab = choice;
    }

    static void BuildSmallBehaviours()
    {
        Add<Image>("Blink", canvas).gameObject.AddComponent<ImageAlphaBlink>();
        Add<ShowFPS>("FPS", null);
        Add<TestUpdate>("Test Update", null);
        RawImage background = Add<RawImage>("Background Scroll", canvas);
        background.material = new Material { name = "Background" };
        background.gameObject.AddComponent<MultiBgScrollRect>();
        Add<TextWithImgOverlay>("Text Overlay", canvas);
        Add<ViewEdges>("View Edges", canvas);
        Add<newStarCell>("Star Cell", canvas);
    }

    #endregion

    #region Map scenes and the tutorial

    static TutorialManager BuildTutorial(TutorialManager.TutScene tutScene)
    {
        TutorialManager tutorial = Add<TutorialManager>("Tutorial Manager", null);
        tutorial.tutScene = tutScene;
        tutorial.creepsData = GameData.Creeps.ToArray();
        Canvas tutCanvas = Add<Canvas>("Tut Canvas", null);
        tutorial.tutCanvas = tutCanvas;
        tutorial.tutWindow = Window<TutWindow>("Tut Window", tutCanvas.transform);
        tutorial.tutWindowBuildDrag = Window<TutWindow>("Tut Window Build Drag", tutCanvas.transform);
        tutorial.tutWindowMonster = Window<TutWindowMonster>("Tut Window Monster", tutCanvas.transform);
        tutorial.tutTooltip = Add<TutTooltip>("Tut Tooltip", tutCanvas.transform, false);
        tutorial.tutTooltip.layoutGroup = Add<HorizontalLayoutGroup>("Layout", tutorial.tutTooltip.transform);
        tutorial.tutTooltip.imgContent = Add<RawImage>("Image", tutorial.tutTooltip.layoutGroup.transform);
        tutorial.tutTooltip.imgContent.gameObject.AddComponent<LayoutElement>().minHeight = 100;
        Button darkCover = Add<Button>("Tut Dark Cover", tutCanvas.transform, false);
        darkCover.gameObject.AddComponent<Image>();
        tutorial.tutDarkBG = darkCover.gameObject.AddComponent<TutDarkCover>();
        darkCover.onClick.AddPersistentListener(tutorial.tutDarkBG, "OnClick");
        tutorial.hightLightFX = Obj("Highlight FX", tutCanvas.transform, false);
        tutorial.hightLightOutlineTutCanvas = Add<RawImage>("Outline Tut", tutCanvas.transform, false);
        tutorial.hightLightOutlineNormalCanvas = Add<RawImage>("Outline Normal", canvas, false);
        tutorial.mapIcon = Obj("Map Icon", tutCanvas.transform, false);
        return tutorial;
    }

    /// <summary>A tutorial window: its first child is the panel; a press outside it closes the window.</summary>
    static T Window<T>(string name, Transform parent) where T : Component, new()
    {
        T window = Add<T>(name, parent, false);
        Ui<Image>("Panel", window.transform, 640, 360, 400, 300);
        return window;
    }

    static void BuildMap(string sceneName)
    {
        Add<SoundManager>("Sound Manager", null);
        TutorialManager.TutScene tutScene;
        Enum.TryParse(sceneName, out tutScene);
        BuildTutorial(tutScene);

        BuildManager build = Add<BuildManager>("Build Manager", null);
        UIBuildButton buttons = Add<UIBuildButton>("Build Buttons", canvas);
        foreach (TowerMapData tower in GameData.Maps.TowersData.Where(t => !t.isSpeacial).Take(8))
        {
            build.availableTowerIDList.Add(tower._UnitTower.prefabID);
            buttons.buttonList.Add(new UIButton { rootObj = Add<Image>("Build " + tower.NameInGame, buttons.transform).gameObject });
        }

        Add<TutCreepInfo>("Tut Creep Info", canvas);
        Obj("Pos Model", Add<Camera>("Camera 3D", null).transform);
        UIDialog dialog = Add<UIDialog>("Info Dialog", canvas);
        dialog.InfoDialogObject = Obj("Info Dialog Window", dialog.transform);
        FillUnder(dialog, dialog.InfoDialogObject.transform, "InfoTextTitle", "InfoTextConntent", "DPSText");

        Add<EventViewHandler>("Event View Handler", null);
        OptionScript options = Add<OptionScript>("Options", canvas);
        BuildOptions(options);
        UIPauseMenu pause = Add<UIPauseMenu>("Pause Menu", canvas);
        Btn("Button Options", pause.transform, options, "Show").onClick.AddPersistentListener(pause.gameObject, "SetActive", false);
    }

    #endregion
}
