/*
 * Drives the menu's map carousel, map confirm screen, placement screen, tower shop and monster
 * pager through Game's script commands (load, click, tap, drag, wait), then checks on-screen text,
 * active flags and the player's saved records. Each test starts from Game.New, so earlier tests
 * leave nothing behind. The helpers reach a screen with the same clicks a player makes, and they
 * wait out its transition before reading its controller. Waits after a choice matter: several
 * checks show that a record changes only once its animation has finished.
 */
using System.Linq;
using AlienDemons.Data;
using HighlightingSystem;
using UnityEngine;
using Xunit;

public class MapConfirmTests
{
    /// <summary>
    /// Single throws when the player has no record for the prefab, or more than one, so a test
    /// fails at once.
    /// </summary>
    static TowerData Record(int prefabID)
    {
        return Game.Player.TowerUnlocked.Single(t => t.IDPrefab == prefabID);
    }

    /// <summary>Opens the map confirm screen for map 1 through the carousel.</summary>
    static MapConfirmControllerNew OpenConfirm()
    {
        // The half-second wait lets the confirm screen's transition finish before its controller
        // is read.
        Game.Run("click Button Maps", "click Map Scroller/Cell 1", "wait 0.5");
        return Game.Get<MapConfirmControllerNew>("Map Confirm");
    }

    static MapConfirmControllerNew2 OpenPlacement()
    {
        OpenConfirm();
        // Placement needs a longer wait, 1.1 seconds, before its indicators and towers are in
        // place.
        Game.Run("click Button Placement", "wait 1.1");
        return Game.Get<MapConfirmControllerNew2>("Placement");
    }

    [Fact]
    public void MapCarousel_ProgressPendingUnlockSnapSideCellAndCentreCell()
    {
        Game.New();
        // Map 1 is marked as played twice with 3 stars, and a second map is unlocked. The Menu is
        // then reloaded so the carousel is built from these records.
        Game.Player.MapUnlocked[0].TimePlayed = 2;
        Game.Player.MapUnlocked[0].StarPass = 3;
        Game.Player.MapUnlocked.Add(new MapData());
        Game.Run("load Menu", "wait 0.1");
        // Queues tower 6 as newly buyable. The next check shows its popup, named Tesla, opening
        // ahead of the map list and emptying CurrentUnlockTowerID.
        DataController.Instance().NewTowerCanBuy(6);

        Game.Run("click Button Maps");
        Assert.True(Game.Active("New Item Popup"));
        Assert.Equal("Tesla", Game.Text("TowerNamesText"));
        Assert.Empty(DataController.Instance().CurrentUnlockTowerID);
        Assert.False(Game.Active("Maps List"));

        Game.Run("click New Item OK");
        EventViewHandler view = EventManager.GetViewHandler(0);
        // With two maps unlocked, the carousel centres on the newest, Cell 2. It carries the New
        // badge, while the played Cell 1 shows its 3 stars and Cell 3 is locked.
        Assert.Equal(2, view.CurrentIndex);
        Assert.Equal("3", Game.Text("Map Scroller/Cell 1/StarText"));
        Assert.False(Game.Active("Map Scroller/Cell 1/NewObject"));
        Assert.True(Game.Active("Map Scroller/Cell 2/NewObject"));
        Assert.True(Game.Active("Map Scroller/Cell 3/LockObject"));

        // Dragging 200 units left moves the view index from 2 to 3, and tapping the locked cell
        // only opens the locked popup.
        Game.Run("drag Map Scroller -200");
        Assert.Equal("ChooseMap", view.CurrentView);
        Assert.Equal(3, view.CurrentIndex);
        Game.Run("click Map Scroller/Cell 3");
        Assert.True(Game.Active("Map Locked Popup"));

        Game.Run("click Map Locked OK", "click Map Scroller/Cell 2");
        // The first click on a side cell only centres it. The second click opens the confirm panel
        // and sets the zero-based map index 1, named Map 2.
        Assert.Equal(2, view.CurrentIndex);
        Assert.False(Game.Active("Map Confirm Panel"));
        Game.Run("click Map Scroller/Cell 2");
        Assert.True(Game.Active("Map Confirm Panel"));
        Assert.Equal(1, DataController.Instance().CurrentIndexMap);
        Assert.Equal("Map 2", DataController.Instance().CurrentMapName);
    }

    [Fact]
    public void MapConfirm_ShowsMapCreepsAndSlots_CreepInfo_HomeReturns_PlayLoadsTheMap()
    {
        Game.New();
        MapConfirmControllerNew confirm = OpenConfirm();
        Assert.Equal("Map 1", confirm.MapNameText.text);
        Assert.Equal("The first line of defense.\nBuild mazes to slow the demons.", confirm.MapInfoText.text);
        CreepSlotCellView[] creeps = confirm.ListItemsCreeps.GetComponentsInChildren<CreepSlotCellView>();
        // Map 1 lists 14 creeps and unlocks only the first two. Slots 0 to 3 are open and slot 4
        // is locked, with Gatling (prefab 18) in slot 0.
        Assert.Equal(14, creeps.Length);
        Assert.Equal(new[] { false, false, true }, creeps.Take(3).Select(c => c.LockObject.activeSelf));
        Assert.Equal(18, confirm.ListSlotCell[0].prefabID);
        Assert.True(confirm.ListSlotCell[3]._isUnlock);
        Assert.False(confirm.ListSlotCell[4]._isUnlock);
        Assert.Equal("Mortar lv1", confirm.NameTower.text);
        // The tower carousel opens on Mortar, the 5th of 12, which is Cell 4 counting from 0.
        Assert.Equal("5/12", confirm.textIndex.text);
        Assert.Equal("Mortar Icon", Game.Get<TowerCellView>("Tower Scroller/Cell 4").image.sprite.texture.name);
        Assert.Equal("SELECT", confirm.SelectStatus.text);
        // Three Left clicks reach a tower with no damage value (N/A). A fourth reaches one with
        // damage 10 and a green 4.5 second range entry.
        Game.Run("click Towers Left", "click Towers Left", "click Towers Left");
        Assert.Equal("N/A", confirm.Damages[0].text);
        Game.Run("click Towers Left");
        Assert.Equal("10", confirm.Damages[0].text);
        Assert.Equal("<color=#00ff00ff>4.5</color>", confirm.Ranges[1].text);

        Game.Run("click Creep Slots/Creep Slot(Clone)");
        Assert.True(confirm.CreepDataPanel.activeSelf);
        Assert.Equal("Crawler", confirm.MonsteInfoNameText.text);
        Assert.Single(confirm.PosModelCreep);
        Assert.Equal("InfoMonster", EventManager.GetViewHandler(0).CurrentView);
        // The #2 suffix picks the second creep slot. Its info replaces the first's while the
        // single creep model stays in place.
        Game.Run("click Creep Slots/Creep Slot(Clone)#2");
        Assert.Equal("<color=#c0c0c0ff>Infantry</color>", confirm.MonsteInfoText[0].text);

        Game.Run("click Button Home");
        Assert.False(Game.Active("Map Confirm Panel"));
        Assert.True(Game.Active("Maps List"));

        Game.Run("click Map Scroller/Cell 1", "click Button Play");
        Assert.True(Game.Active("Loading Cine"));
        // Play first shows the cinematic for about 6 seconds, then the loading panel. The scene
        // becomes M1 after a further 2.1 seconds.
        Game.Run("wait 6.1");
        Assert.True(Game.Active("Loading Panel"));
        Game.Run("wait 2.1");
        Assert.Equal("M1", Game.Scene);
    }

    [Fact]
    public void MapConfirm_SelectAndUnselectIntoSlot_PlayRefusedWithNoTower()
    {
        Game.New();
        // Taking Gatling out of its slot leaves no tower selected, which is the case Play refuses.
        Record(18).SlotNumber = -1;
        MapConfirmControllerNew confirm = OpenConfirm();
        Game.Run("click Button Play");
        Assert.Equal("Please select at lease one Tower to defense your Base", confirm.infoText.text);
        Assert.True(Game.Active("Map Confirm Panel"));

        Game.Run("click Info OK", "click Slot 2");
        Assert.Equal("Gatling lv1", confirm.NameTower.text);
        Game.Run("click Button Select");
        // Selecting from Slot 2 stores the zero-based slot 1 in the record and counts the
        // selection, giving TimeSelected 2.
        Assert.Equal(1, Record(18).SlotNumber);
        Assert.Equal(2, Record(18).TimeSelected);
        Assert.Equal(18, confirm.ListSlotCell[1].prefabID);
        Assert.Equal("UNSELECT", confirm.SelectStatus.text);

        // Select works as a toggle: a second press clears both the record's slot (-1) and the slot
        // cell.
        Game.Run("click Button Select");
        Assert.Equal(-1, Record(18).SlotNumber);
        Assert.Equal(-1, confirm.ListSlotCell[1].prefabID);
        Assert.Equal("SELECT", confirm.SelectStatus.text);
    }

    [Fact]
    public void MapConfirm_UnlockAndUpgradeForGold_FullLevel_Shortfalls_DiamondBoxes()
    {
        Game.New();
        MapConfirmControllerNew confirm = OpenConfirm();
        // Two upgrades take Mortar from level 1 to 2 and leave 100 gold. A third upgrade is
        // refused as Full Level and changes nothing.
        Game.Run("click Button Unlock", "click Button Unlock");
        Assert.Equal(2, Record(2).UnlockLevel);
        Assert.Equal(100, Game.Player.GoldCount);
        Game.Run("click Button Unlock");
        Assert.Equal("Full Level", confirm.infoText.text);
        Assert.Equal(2, Record(2).UnlockLevel);

        Game.Run("click Info OK", "click Towers Right");
        Assert.Equal("UNLOCK", confirm.UnlockButtonText.text);
        Game.Run("click Button Unlock");
        Assert.Equal("Not Enough Gold to unlock this Tower", confirm.infoText.text);
        Assert.DoesNotContain(Game.Player.TowerUnlocked, t => t.IDPrefab == 3);
        // Unlocking tower 3 costs exactly 1200 gold here, since the check shows 1200 - 1200 = 0
        // left.
        Game.Player.GoldCount = 1200;
        Game.Run("click Info OK", "click Button Unlock");
        Assert.Contains(Game.Player.TowerUnlocked, t => t.IDPrefab == 3);
        Assert.Equal(0, Game.Player.GoldCount);

        Game.Run("click Button Lifetime");
        Assert.Equal("Not Enough Diamonds", confirm.infoText.text);
        Game.Run("click Info OK", "click Button Diamonds");
        Assert.True(Game.Active("Diamond Boxes"));
        Assert.False(Game.Active("Map Confirm Panel"));
        Game.Run("click Box 1");
        // An unpaid box purchase leaves the diamond count at its 50.
        Assert.Equal(50, Game.Player.DiamondCount);
        // Once the payment is marked, the same box takes diamonds from 50 to 400, so box 1 is
        // worth 350.
        Singleton<ServicesManager>.Instance.iapService.MarkPaidForTest("diamond_box1");
        Game.Run("click Box 1", "click Diamonds OK");
        Assert.Equal(400, Game.Player.DiamondCount);
        Assert.True(Game.Active("Map Confirm Panel"));

        Game.Player.DiamondCount = 10000;
        Game.Run("click Towers Right", "click Button Lifetime");
        Assert.True(Record(4).isBoughtFullLevel);
        // The lifetime purchase of tower 4 costs 9999 diamonds: 10000 - 9999 leaves 1.
        Assert.Equal(1, Game.Player.DiamondCount);
    }

    [Fact]
    public void Placement_ShowsTheChosenMapsCreepsSlotsAndSavedTower_SlotChoiceBuildsThere_BackUnselectAndPlay()
    {
        Game.New();
        Game.Player.MapUnlocked.AddRange(new[] { new MapData(), new MapData() });
        // Three maps are unlocked. Dragging moves to Cell 3, the first click centres it and the
        // second opens its confirm screen.
        Game.Run("load Menu", "wait 0.1", "click Button Maps", "drag Map Scroller -200", "click Map Scroller/Cell 3", "click Map Scroller/Cell 3", "wait 0.5");
        Game.Run("click Button Placement", "wait 1.1");
        MapConfirmControllerNew2 placement = Game.Get<MapConfirmControllerNew2>("Placement");
        // Placement shows map 3's creeps (Rock and uBolt, not Crawler) and only as many slot
        // indicators as there are open slots.
        Assert.True(Game.Active("Creep Rock"));
        Assert.True(Game.Active("Creep uBolt"));
        Assert.False(Game.Active("Creep Crawler"));
        Assert.True(Game.Active("Slot Indicator 4"));
        Assert.False(Game.Active("Slot Indicator 5"));
        TowerUIClick gatling = placement.ListIndicatorTower[0].CurrentTowerScript;
        Assert.Equal(18, gatling.PrefabID);
        // The tower saved in slot 0 appears on indicator 0 with its highlighter on.
        Assert.True(gatling.GetComponent<Highlighter>().isOn);

        Game.Run("tap Slot Indicator 2");
        Assert.True(Game.Active("Tower Choose"));
        // While the chooser is open, the placed tower's model is hidden. It shows again after the
        // choice.
        Assert.False(gatling.gameObject.activeSelf);
        Game.Run("click Tower List/Mortar");
        Assert.False(Game.Active("Tower Choose"));
        Assert.Equal(2, placement.ListIndicatorTower[1].CurrentTowerScript.PrefabID);
        Assert.True(placement.ListIndicatorTower[1].CurrentTowerScript.ani.enabled);
        // Mortar's record now holds the zero-based slot 1, and its animator runs for the placement
        // animation.
        Assert.Equal(1, Record(2).SlotNumber);
        Assert.True(gatling.gameObject.activeSelf);

        Game.Run("wait 1.1", "click Placement Back");
        MapConfirmControllerNew confirm = Game.Get<MapConfirmControllerNew>("Map Confirm");
        Assert.Equal(2, confirm.ListSlotCell[1].prefabID);
        // Unselecting on the confirm screen is reflected when placement is reopened, since
        // indicator 1 is now empty. The same placement controller is reused.
        Game.Run("click Slot 2", "click Button Select", "click Button Placement");
        Assert.True(placement.ListIndicatorTower[1].CurrentTowerScript == null);
        // Placement's Play loads the chosen map, M3, after about 2.7 seconds.
        Game.Run("click Placement Play", "wait 2.7");
        Assert.Equal("M3", Game.Scene);
    }

    [Fact]
    public void Placement_ChoiceMovesATowerFromAnotherSlot_OrSwapsTwo()
    {
        Game.New();
        MapConfirmControllerNew2 placement = OpenPlacement();
        Game.Run("tap Slot Indicator 3", "click Tower List/Gatling");
        // Moving Gatling from slot 0 to slot 2 is animated: its record still reads -1 until the
        // 1.1-second wait ends.
        Assert.Equal(-1, Record(18).SlotNumber);
        Game.Run("wait 1.1");
        Assert.Equal(2, Record(18).SlotNumber);
        Assert.Equal(18, placement.ListIndicatorTower[2].CurrentTowerScript.PrefabID);
        Assert.True(placement.ListIndicatorTower[0].CurrentTowerScript == null);

        // Mortar goes into slot 0. Choosing Gatling for that slot then swaps them: Gatling returns
        // to index 0 and Mortar takes Gatling's former index 2.
        Game.Run("wait 1.1", "tap Slot Indicator 1", "click Tower List/Mortar", "wait 2.2");
        Game.Run("tap Slot Indicator 1", "click Tower List/Gatling", "wait 1.1");
        Assert.Equal(18, placement.ListIndicatorTower[0].CurrentTowerScript.PrefabID);
        Assert.Equal(2, placement.ListIndicatorTower[2].CurrentTowerScript.PrefabID);
        Assert.Equal(0, Record(18).SlotNumber);
        Assert.Equal(2, Record(2).SlotNumber);
    }

    [Fact]
    public void Placement_PopupsRefusedWhileATowerAnimates_CreepOpensItsInfoCopy()
    {
        Game.New();
        MapConfirmControllerNew2 placement = OpenPlacement();
        Game.Run("tap Slot Indicator 2", "click Tower List/Mortar");
        // While Mortar's placement still animates, taps on another slot or on a creep open
        // nothing.
        Game.Run("tap Slot Indicator 3", "tap Creep Crawler");
        Assert.False(Game.Active("Tower Choose"));
        Assert.False(Game.Active("Monster Choose"));

        Game.Run("wait 1.1", "tap Creep Crawler");
        Assert.True(Game.Active("Monster Choose"));
        Assert.Equal("Crawler", placement.MonsteInfoNameText.text);
        // The info view shows a copy of the creep, with no collider and scaled to 100.
        GameObject copy = placement.MonsterPrefabInfoPos.GetChild(0).gameObject;
        Assert.Null(copy.GetComponent<Collider>());
        Assert.Equal(new Vector3(100, 100, 100), copy.transform.localScale);
        // Engine.Tap returns false here: slot taps are refused while the creep info is open.
        Assert.False(Engine.Tap(Program.Find("Slot Indicator 3")));

        Game.Run("click Monster Choose Back");
        // Back destroys the copy, leaving the info anchor with no children, and keeps the creep in
        // the scene active.
        Assert.Empty(placement.MonsterPrefabInfoPos);
        Assert.True(Game.Active("Creep Crawler"));
    }

    [Fact]
    public void TowerShopAndMonsterPager_StatsByType_LeftRight_DiamondBoxes_Pages()
    {
        Game.New();
        OpenConfirm();
        Game.Run("click Button Tower Shop", "wait 1");
        TowerScrollController shop = Game.Get<TowerScrollController>("Tower Shop");
        // The shop lists 13 towers. Left at the first entry stays at 1/13 and does not wrap.
        Assert.Equal("1/13", shop.textIndex.text);
        Assert.Equal("Gatling lv1", shop.NameTower.text);
        Game.Run("click Shop Towers Left");
        Assert.Equal("1/13", shop.textIndex.text);

        Game.Run("click Shop Towers Right");
        Assert.Equal("2/13", shop.textIndex.text);
        Assert.Equal("Warden lv1", shop.NameTower.text);
        // Warden shows a slowing effect of 30% with no damage value. Left returns to Gatling,
        // whose damage is 10.
        Assert.Equal("Slowing Effect", shop.AreaEffectText.text);
        Assert.Equal("30%", shop.Areas[0].text);
        Assert.Equal("N/A", shop.Damages[0].text);
        Assert.Equal("3.5", shop.Ranges[0].text);
        Game.Run("click Shop Towers Left");
        Assert.Equal("10", shop.Damages[0].text);
        Game.Run("drag Shop Tower Scroller -2400");
        Assert.Equal("Rail Gun lv1", shop.NameTower.text);
        Assert.Equal("<color=#00ff00ff>10.5</color>", shop.Areas[1].text);

        Game.Run("click Tower Shop Diamonds");
        Assert.True(Game.Active("Tower Shop Boxes"));
        Assert.False(Game.Active("Tower Shop Main"));
        Singleton<ServicesManager>.Instance.iapService.MarkPaidForTest("diamond_box1");
        Game.Run("click Tower Shop Box 1", "wait 2.1");
        // In the shop, the paid box also lands at 400 diamonds after a 2.1-second wait, and the
        // on-screen counter is updated too.
        Assert.Equal(400, Game.Player.DiamondCount);
        Assert.Equal("400", Game.Text("DiamondCount"));
        Game.Run("click Tower Shop Boxes OK", "click Tower Shop Back");
        Assert.False(Game.Active("Tower Shop Panel"));
        // Leaving the shop closes its panel and returns the view handler to the ConfirmMap view.
        Assert.Equal("ConfirmMap", EventManager.GetViewHandler(0).CurrentView);

        Game.Run("click Button Monsters");
        Assert.Equal("1/2", Game.Text("Monster Index"));
        Assert.Equal("A fast ground demon that comes in swarms.", Game.Text("Monster Scroller/Cell 0/InfoText"));
        // The pager has 2 pages, and two Right clicks stop at 2/2 rather than wrapping past the
        // end.
        Game.Run("click Monsters Right", "click Monsters Right");
        Assert.Equal("2/2", Game.Text("Monster Index"));
        Game.Run("click Monster Info Back");
        Assert.False(Game.Active("Monster Info Panel"));
    }
}
