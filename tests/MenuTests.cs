/*
 * Drives the menu scene through scripted input and checks the results. It covers settings and
 * saved volumes, reset and unlock-all, the options panel, shop tabs and purchases, tower upgrades,
 * map selection, map info, warnings and the loading flow. Each test starts from `Game.New()`, so
 * it begins with fresh player data of 1000 gold and 50 gems. It then feeds `Game.Run` command
 * strings in order and asserts on scene objects, player data and `PlayerPrefs`. The `Levels`
 * helper reads the level rows that the upgrade panel builds for the chosen tower.
 */
using System.Linq;
using EVROVIA.TD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The `PlayerPrefs` key under which the music volume is saved. Several tests read it with a -1
    /// default so they can tell "not saved yet" apart from a saved value.
    /// </summary>
    const string MusicKey = "Option.MusicVolumn";

    /// <summary>
    /// Returns the level rows currently instantiated under the upgrade panel's detail scroll view,
    /// in child order, so index 0 is the tower's first level.
    /// </summary>
    static newLevelButtonDetail[] Levels()
    {
        return newUpgrade.instance.ScrollViewDetail.GetComponent<ScrollRect>().content.GetComponentsInChildren<newLevelButtonDetail>();
    }

    [Fact]
    public void Settings_ShowsAppliesAndSavesVolumes_TogglesVibration_WarnsComingSoon()
    {
        Game.New();
        Game.Run("click Button Setting");
        Assert.Equal(1f, Game.Get<Slider>("Music Slider").value);
        Assert.Equal(1f, SoundManager.Instance.MusicSource.volume);

        Game.Run("Music Slider value 0.3", "Sound Slider value 0.6");
        Assert.Equal(0.3f, SoundManager.Instance.MusicSource.volume);
        Assert.Equal(0.6f, SoundManager.Instance.SfxSource.volume);
        // The sliders change the audio sources at once, but nothing is written to `PlayerPrefs`
        // yet, so the -1 default comes back.
        Assert.Equal(-1f, PlayerPrefs.GetFloat(MusicKey, -1f));

        // Closing the panel is the step that persists both volumes, 0.3 and 0.6.
        Game.Run("click Setting Close");
        Assert.False(Game.Active("Setting Panel"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat(MusicKey));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("Option.SoundVolumn"));

        Game.Run("click Button Setting", "click Button Vibrate");
        // Reopening the panel shows the saved 0.3 rather than resetting the slider to 1.
        Assert.Equal(0.3f, Game.Get<Slider>("Music Slider").value);
        Assert.False(Game.Player.isVibrate);
        // Vibration starts on, so one click turns it off and swaps the button to the second
        // sprite.
        Assert.Same(newSetting.instance.VibrateSprites[1], newSetting.instance.VibrateButton.image.sprite);

        Game.Run("click Button Tutorial");
        Assert.Equal("Coming Soon", Game.Text("Warning Title"));
    }

    [Fact]
    public void ResetAndUnlockAll_UnlockOpensEverything_ResetAsksThenStartsAfresh()
    {
        Game.New();
        // The 0.1 s wait lets the menu reload after unlock-all before the counts are read.
        Game.Run("click Button Setting", "click Button Unlock All", "wait 0.1");
        Assert.Equal("Menu", Game.Scene);
        // After unlock-all there are 8 maps and 13 towers, and every unlocked tower is also
        // buyable.
        Assert.Equal(8, Game.Player.MapUnlocked.Count);
        Assert.Equal(13, Game.Player.TowerUnlocked.Count);
        Assert.Equal(13, Game.Player.TowerCanBuy.Count);

        // The current controller is kept so the test can check later that a confirmed reset
        // destroys it.
        DataController old = DataController.Instance();
        PlayerPrefs.SetFloat(MusicKey, 0.2f);
        // The first click only opens a confirmation dialog; the map count still being 8 shows
        // nothing is reset yet.
        Game.Run("click Button Setting", "click Button Reset");
        Assert.True(Game.Active("Reset Dialog"));
        Assert.Equal(8, Game.Player.MapUnlocked.Count);

        Game.Run("click Reset Yes");
        // Unity's overloaded `==` reports a destroyed object as null, which shows the old
        // controller was torn down.
        Assert.True(old == null);
        Assert.Single(Game.Player.MapUnlocked);
        Assert.Equal(1000, Game.Player.GoldCount);
        // The 0.2 music volume set before the reset is gone, so reset also clears saved
        // preferences.
        Assert.Equal(-1f, PlayerPrefs.GetFloat(MusicKey, -1f));
    }

    [Fact]
    public void Options_StartHiddenWithSavedVolumes_ShowReloads_CloseSavesAndReturnsToMaps()
    {
        Game.New();
        PlayerPrefs.SetFloat(MusicKey, 0.2f);
        // The volume is saved before the menu loads, so the frame after loading must pick up 0.2
        // while the options panel stays hidden.
        Game.Run("load Menu");
        Engine.Frame();
        Assert.False(Game.Active("Options"));
        Assert.Equal(0.2f, SoundManager.Instance.MusicSource.volume);

        Game.Run("Options Show");
        Assert.True(Game.Active("Options"));
        Assert.Equal("Setting", EventManager.GetViewHandler(0).CurrentView);

        // Moving the slider to 0.9 without closing, then showing the panel again, reloads the
        // saved 0.2 and discards the unsaved change.
        Game.Run("Option Music Slider value 0.9", "Options Show");
        Assert.Equal(0.2f, Game.Get<Slider>("Option Music Slider").value);

        // Close saves 0.6 and hands the view back to the maps list.
        Game.Run("Option Music Slider value 0.6", "click Option Close");
        Assert.Equal(0.6f, PlayerPrefs.GetFloat(MusicKey));
        Assert.False(Game.Active("Options"));
        Assert.True(Game.Active("Maps List"));
    }

    [Fact]
    public void ShopNavigation_TabsMoveHighlightAndPage_InfoSwaps_BackReturns()
    {
        Game.New();
        newShop shop = newShop.instance;
        Game.Run("click Button Shop");
        Assert.Same(shop.ChosenButtonSprite, shop.Tabs[0].sprite);

        // Tab 3 is index 2 in `Tabs`. The highlight moves there from tab 0 and the snap scroller
        // lands on item 6, page 2.
        Game.Run("click Shop Tab 3");
        Assert.Same(shop.ChosenButtonSprite, shop.Tabs[2].sprite);
        Assert.Same(shop.normalButtonSprite, shop.Tabs[0].sprite);
        Assert.Equal(6, shop.SnapController.CurrentItem);
        Assert.Equal(2, shop.SnapController.CurrentPage);

        // The info button swaps the double-gold image for its text description.
        Game.Run("click Info Double Gold");
        Assert.True(shop.TextInfoDoubleGold.activeSelf);
        Assert.False(shop.ImageDoubleGold.activeSelf);

        Game.Run("click Shop Back");
        Assert.False(Game.Active("Shop Panel"));
        // Leaving the shop sets the menu state back to map selection.
        Assert.Equal(DataController.MenuScene.mapSelect, DataController.Instance().CurrentMenuScene);
    }

    [Fact]
    public void ShopWithGoldAndGems_SlotsSkillsAndGoldPacks_ShortfallsNamed()
    {
        Game.New();
        newShop shop = newShop.instance;
        Game.Run("click Button Shop", "click Button Tower Slot");
        // The player starts with 1000 gold and 4 slots, and the next slot costs 5000, so the
        // warning names the 4000 shortfall.
        Assert.Equal("You need 4000 more gold.", Game.Text("Warning Content"));
        Assert.Equal(4, Game.Player.SlotTowerCount);

        // With 30000 gold the first slot costs 5000, leaving 25000. The button then shows the next
        // price, 25000, which spends the rest and reaches the 6-slot maximum, after which the
        // button is disabled.
        Game.Player.GoldCount = 30000;
        Game.Run("click Button Tower Slot");
        Assert.Equal(5, Game.Player.SlotTowerCount);
        Assert.Equal(25000, Game.Player.GoldCount);
        Assert.Equal("25000<sprite=4>", shop.TowerSlotButtonText.text);
        Game.Run("click Button Tower Slot");
        Assert.Equal(6, Game.Player.SlotTowerCount);
        Assert.Equal(0, Game.Player.GoldCount);
        Assert.False(shop.TowerSlotButton.interactable);
        Assert.Equal("MAXIMUM SLOT", shop.TowerSlotButtonText.text);

        // A skill costs 5 gems: 50 becomes 45 and the owned count becomes 1.
        Game.Run("click Button Skill");
        Assert.Equal(45, Game.Player.DiamondCount);
        Assert.Equal("OWNED: 1", shop.SkillOwnedText.text);

        // Gold pack 2 costs 40 gems (45 becomes 5) and adds 4500 gold to the 0 left after the
        // slots, and the header gold text follows.
        Game.Run("click Button Gold 2");
        Assert.Equal(5, Game.Player.DiamondCount);
        Assert.Equal(4500, Game.Player.GoldCount);
        Assert.Equal("4500", Game.Text("GoldText"));

        // Pack 1 needs 20 gems. With 5 held the warning asks for 15 more and no gems are taken.
        Game.Run("click Button Gold 1");
        Assert.Equal("You need 15 more gems.", Game.Text("Warning Content"));
        Assert.Equal(5, Game.Player.DiamondCount);
    }

    [Fact]
    public void ShopSlots_PackPastTheCapIsClampedToSix_AndAtTheCapBuysNothing()
    {
        Game.New();
        // Marks the product as paid so the purchase completes without a real store.
        Singleton<ServicesManager>.Instance.iapService.MarkPaidForTest("ultimate_pack");
        Game.Player.SlotTowerCount = 5;
        // Pack 3 would add slots to the 5 the player has, but the count is capped at 6. It also
        // adds 100000 gold to the starting 1000.
        Game.Run("click Button Shop", "click Button Pack 3");
        Assert.True(Game.Player.isBoughtPack3);
        Assert.Equal(6, Game.Player.SlotTowerCount);
        Assert.Equal(101000, Game.Player.GoldCount);

        // At the cap a direct slot purchase changes neither slots nor gold.
        Game.Run("Shop TowerSlotButtonClick");
        Assert.Equal(6, Game.Player.SlotTowerCount);
        Assert.Equal(101000, Game.Player.GoldCount);
    }

    [Fact]
    public void ShopWithMoney_UnpaidGrantsNothing_PaidPackGrantsOnce_RestoreGrantsWhatWasBought()
    {
        Game.New();
        newShop shop = newShop.instance;
        // None of these products is marked paid, so every click leaves flags, gold and gems
        // unchanged, and the double-gold button keeps its price label.
        Game.Run("click Button Shop", "click Button Double Gold", "click Button Pack 1", "click Button Gems 1");
        Assert.False(Game.Player.isDoubleGold);
        Assert.False(Game.Player.isBoughtPack1);
        Assert.Equal(1000, Game.Player.GoldCount);
        Assert.Equal(50, Game.Player.DiamondCount);
        Assert.Equal("$ 0.99", shop.DoubleGoldButtonText.text);

        Singleton<ServicesManager>.Instance.iapService.MarkPaidForTest("expert_pack");
        // Expert pack grants 15000 gold (1000 to 16000), 200 gems (50 to 250), one slot (4 to 5)
        // and tower 20. Its button becomes "Purchased" and a thank-you dialog opens.
        Game.Run("click Button Pack 2");
        Assert.Equal(16000, Game.Player.GoldCount);
        Assert.Equal(250, Game.Player.DiamondCount);
        Assert.Equal(5, Game.Player.SlotTowerCount);
        Assert.Contains(Game.Player.TowerUnlocked, t => t.IDPrefab == 20);
        Assert.Equal("Purchased", shop.PackButtonTexts[1].text);
        Assert.True(Game.Active("Thank Dialog"));
        // Clicking the same pack again grants nothing more, so the gold stays at 16000.
        Game.Run("Shop PackButtonClick 1");
        Assert.Equal(16000, Game.Player.GoldCount);

        // Replacing the user data with a new player wipes the grants. Restore then brings back
        // only pack 2, the one marked paid, and none of the unpaid items.
        DataController.Instance()._UserData = GameData.NewPlayer();
        Game.Run("load Menu", "wait 0.1", "click Button Setting", "click Button Restore");
        Assert.True(Game.Player.isBoughtPack2);
        Assert.False(Game.Player.isDoubleGold);
        Assert.False(Game.Player.isBoughtPack1);
    }

    [Fact]
    public void Upgrade_CardsAndLevels_BuyRefreshes_LockedAndShortfallWarn_RowsFlip_BackSteps_LegendaryFromTheShop()
    {
        Game.New();
        Game.Run("click Button Upgrade");
        // With fresh data Gatling is unlocked and has an upgrade ready, and Tesla is locked with
        // no badge.
        NewUpgradeData gatling = Game.Get<NewUpgradeData>("Gatling");
        Assert.False(gatling.LockObject.activeSelf);
        Assert.True(Game.Get<NewUpgradeData>("Tesla").LockObject.activeSelf);
        Assert.True(gatling.ReadyBadge.activeSelf);
        Assert.False(Game.Get<NewUpgradeData>("Tesla").ReadyBadge.activeSelf);

        Game.Run("click Gatling");
        // Gatling's three levels read completed, free and locked. The third level's button warns
        // that it is still locked.
        Assert.Equal(new[] { "Completed", "Free", "Locked" }, Levels().Select(l => l.ButtonStatusText.text));
        Game.Run("click Scroll View Detail/Level Button(Clone)#3/Status Button");
        Assert.Equal("Tower Locked", Game.Text("Warning Title"));

        // The free second level is bought with gold set to 100, which leaves gold at 100. It
        // raises tower 18's unlock level to 1, prices the third level at 800 and clears the ready
        // badge.
        Game.Player.GoldCount = 100;
        Game.Run("click Scroll View Detail/Level Button(Clone)#2/Status Button");
        Assert.Equal(1, Game.Player.TowerUnlocked.Single(t => t.IDPrefab == 18).UnlockLevel);
        Assert.Equal(new[] { "Completed", "Completed", "800<sprite=4>" }, Levels().Select(l => l.ButtonStatusText.text));
        Assert.False(gatling.ReadyBadge.activeSelf);

        Game.Run("click Scroll View Detail/Level Button(Clone)#3/Status Button");
        // 800 minus the 100 held gives the 700 shortfall, and gold stays unchanged.
        Assert.Equal("You need 700 more gold.", Game.Text("Warning Content"));
        Assert.Equal(100, Game.Player.GoldCount);

        // A row path without "#n" means the first clone. Its info button flips the row to its
        // second detail, which shows DPS 20 for Gatling.
        Game.Run("click Scroll View Detail/Level Button(Clone)/Level Info");
        Assert.True(Levels()[0].Detail2.activeSelf);
        Assert.Equal("<sprite=2>DPS", Levels()[0].firstTextIcons.text);
        Assert.Equal("20", Levels()[0].infoTexts[0].text);

        // Close steps back from the detail to the tower cards. For Warden the first stat reads
        // 30%, and two more closes leave the panel and return to map selection.
        Game.Run("click Button Close");
        Assert.True(Game.Active("Tower Cards"));
        Assert.False(Game.Active("Scroll View Detail"));
        Game.Run("click Warden", "click Scroll View Detail/Level Button(Clone)/Level Info");
        Assert.Equal("30%", Levels()[0].infoTexts[0].text);
        Game.Run("click Button Close", "click Button Close");
        Assert.False(Game.Active("Upgrade Panel"));
        Assert.Equal(DataController.MenuScene.mapSelect, DataController.Instance().CurrentMenuScene);

        // From a locked level's warning, the gold-shop button opens the shop, and "Legendary"
        // opens the upgrade detail for Rail Gun over it. Closing that detail then returns to the
        // shop, not to the upgrade panel.
        Game.Run("click Button Upgrade", "click Gatling", "click Scroll View Detail/Level Button(Clone)#3/Status Button", "click Button Gold Shop", "click Button Legendary");
        Assert.True(Game.Active("Scroll View Detail"));
        Assert.Equal("Rail Gun", newUpgrade.instance.TowerNameText.text);
        Game.Run("click Button Close");
        Assert.True(Game.Active("Shop Panel"));
        Assert.False(Game.Active("Upgrade Panel"));
    }

    [Fact]
    public void Upgrade_GemPricedLevels_TakeGemsAndNameTheShortfall()
    {
        Game.New();
        // Makes tower 25 buyable so its gem-priced levels can be tested.
        DataController.Instance().NewTowerCanBuy(25);
        Game.Run("click Button Upgrade", "click Void Ray");
        // The first level costs 50 gems. Buying it spends all 50 starting gems and unlocks tower
        // 25 at level 0.
        Assert.Equal("50<sprite=6>", Levels()[0].ButtonStatusText.text);

        Game.Run("click Scroll View Detail/Level Button(Clone)/Status Button");
        Assert.Equal(0, Game.Player.DiamondCount);
        Assert.Contains(Game.Player.TowerUnlocked, t => t.IDPrefab == 25 && t.UnlockLevel == 0);

        // The second level costs 100 gems; with 0 held the warning names all 100.
        Game.Run("click Scroll View Detail/Level Button(Clone)#2/Status Button");
        Assert.Equal("You need 100 more gems.", Game.Text("Warning Content"));
    }

    [Fact]
    public void MapSelect_PlanetShowsItsMaps_NodeOpensBar_DragOffTheUiCloses_StartLoadsTheMap()
    {
        Game.New();
        Game.Run("click Planet 2");
        Assert.True(Game.Active("Planet 2 Maps"));
        Assert.False(Game.Active("Planet 1 Maps"));

        Game.Run("click Map 5");
        Assert.True(Game.Active("Panel Map Info"));
        Assert.Equal("Map 5", Game.Text("Map Name"));
        // "Map 5" maps to index 4, as the stored map index is zero-based.
        Assert.Equal(4, DataController.Instance().CurrentIndexMap);
        Assert.True(Game.Active("Confirm Upgrade Badge"));

        // A drag that starts at 0,0 keeps the info bar open, and one that starts at 640,300 closes
        // it, so only the second press lands off the UI.
        Game.Run("press 0 0", "Map Drag StartDrag");
        Assert.True(Game.Active("Panel Map Info"));
        Game.Run("press 640 300", "Map Drag StartDrag");
        Assert.False(Game.Active("Panel Map Info"));

        // The hard button appears only once hard mode is unlocked. Normal resets the mode to 0,
        // and Start logs the map and the "Hard" mode before loading, which takes about 2 seconds.
        Assert.False(Game.Active("Button Hard"));
        Game.Player.isUnlockHard = true;
        Game.Run("click Map 5", "click Button Hard", "click Button Normal");
        Assert.Equal(0, DataController.Instance().CurrentHardMode);
        Game.Run("click Button Hard", "click Button Start");
        Assert.Equal("M5", UnityEngine.Analytics.Analytics.events.Last().Value["map_name"]);
        Assert.Equal("Hard", UnityEngine.Analytics.Analytics.events.Last().Value["hard_mode"]);
        Assert.True(Game.Active("Loading Panel"));
        Game.Run("wait 2.1");
        Assert.Equal("M5", Game.Scene);
    }

    [Fact]
    public void MapInfo_ShowsTheMapAndItsCreeps_UnlockedCreepOpensAndTurns_BackBringsTheBar()
    {
        Game.New();
        Game.Run("click Map 2", "click Button Info");
        newMapInfo info = newMapInfo.instance;
        Assert.Equal("Map 2", info.MapNameText.text);
        Assert.Equal("Starting Energy: 350 <sprite=8>", info.GoldStartText.text);
        // Map 2 is entry 1 in the map data, so its preview texture is used. Opening info hides the
        // map bar and the gold tab.
        Assert.Same(GameData.Maps.MapsData[1].MapPreview, info.PreviewMap.texture);
        Assert.False(Game.Active("Panel Map Info"));
        Assert.False(Game.Active("Gold Tab"));

        newCreepData[] creeps = info.ParentCreepDataTrans.GetComponentsInChildren<newCreepData>();
        Assert.Equal(2, creeps.Length);
        Assert.False(creeps[0].LockObject.activeSelf);
        Assert.True(creeps[1].LockObject.activeSelf);
        // The second creep is locked, so clicking it opens no creep panel.
        Game.Run("click Creeps/Creep Data(Clone)#2");
        Assert.False(info.PanelCreepInfo.activeSelf);

        Game.Run("click Creeps/Creep Data(Clone)");
        Assert.True(info.PanelCreepInfo.activeSelf);
        Assert.True(info.Camera3D.activeSelf);
        Assert.Equal("Crawler", info.MonsteInfoNameText.text);
        // A drag of 10 turns the creep model by -10 degrees about y. The right arrow sets the
        // creep list's scroll velocity to -1000.
        Game.Run("Map Info OnDrag 10");
        Assert.Equal(-10f, info.PosModelCreep.GetChild(0).localEulerAngles.y);
        Game.Run("click Creeps Right");
        Assert.Equal(-1000f, info.ScrollRectCreeps.velocity.x);

        // The background click closes the creep panel and its 3D camera. Back then restores the
        // map bar and the gold tab.
        Game.Run("click Map Info Background");
        Assert.False(info.PanelCreepInfo.activeSelf);
        Assert.False(info.Camera3D.activeSelf);
        Game.Run("click Map Info Back");
        Assert.False(Game.Active("Map Info Panel"));
        Assert.True(Game.Active("Panel Map Info"));
        Assert.True(Game.Active("Gold Tab"));

        // The mode icon uses sprite 0 for normal and sprite 1 when info is opened after choosing
        // hard.
        Assert.Same(info.PlayModeSprites[0], info.PlayModeImages[0].sprite);
        Game.Player.isUnlockHard = true;
        Game.Run("click Map 2", "click Button Hard", "click Button Info");
        Assert.Same(info.PlayModeSprites[1], info.PlayModeImages[0].sprite);
    }

    [Fact]
    public void ResourcesAndWarnings_ShownAsAsked_ShopButtonOpensTheGemTab()
    {
        Game.New();
        Assert.Equal("1000", Game.Text("GoldText"));
        Assert.Equal("50", Game.Text("DiamondText"));

        // The gem warning shows the gem-shop button alone. That button closes the dialog and opens
        // the shop at page 4.
        Game.Run("Warnings ShowWarningDiamond 7");
        Assert.Equal("Not Enough Gems", Game.Text("Warning Title"));
        Assert.True(Game.Active("Button Gem Shop"));
        Assert.False(Game.Active("Button Gold Shop"));
        Assert.False(Game.Active("Info Icon"));
        Game.Run("click Button Gem Shop");
        Assert.False(Game.Active("Warning Dialog"));
        Assert.True(Game.Active("Shop Panel"));
        Assert.Equal(4, newShop.instance.SnapController.CurrentPage);

        // A plain notice with the info flag set shows the info icon instead of a shop button.
        Game.Run("Warnings ShowWarning Notice Hello true");
        Assert.True(Game.Active("Info Icon"));
        Assert.False(Game.Active("Button Gem Shop"));
        // The thank-you and reset dialogs can be open together, and "No" closes only the reset
        // dialog.
        Game.Run("Warnings ShowThankDialog", "Warnings ConfirmResetGame");
        Assert.True(Game.Active("Thank Dialog"));
        Assert.True(Game.Active("Reset Dialog"));
        Game.Run("click Reset No");
        Assert.False(Game.Active("Reset Dialog"));
    }

    [Fact]
    public void Loading_FirstStartSplashWaitsFiveSeconds_LaterStartsSkipIt_LoadingFillsThenLoads()
    {
        // On a first start at tutorial step 0 the splash text reads loading for 5 seconds. After
        // that a tap loads M1.
        Game.New(tutStep: 0, firstStart: true);
        Assert.True(Game.Active("Splash"));
        Game.Run("click Splash");
        Assert.Equal("Loading...", Game.Text("Splash Text"));
        Game.Run("wait 5");
        Assert.Equal("Tap to Continue", Game.Text("Splash Text"));
        Game.Run("click Splash", "wait 0.1");
        Assert.Equal("M1", Game.Scene);

        Game.New();
        Assert.False(Game.Active("Splash"));
        // Loading shows one of the known tips and fills gradually. After 1 s the scene is still
        // Menu and the bar is at 1–10%, and by 2.1 s M2 is loaded.
        Game.Run("Loading LoadNewScene M2");
        Assert.True(Game.Active("Loading Panel"));
        Assert.Contains(Game.Text("Tip"), GameData.Tips);
        Game.Run("wait 1");
        Assert.Equal("Menu", Game.Scene);
        Assert.InRange(Game.Get<Image>("Loading Bar").fillAmount, 0.01f, 0.1f);
        Game.Run("wait 1.1");
        Assert.Equal("M2", Game.Scene);
    }
}
