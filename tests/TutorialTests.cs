/*
 * Checks the tutorial. In maps, intro windows pause the game, and waves and built towers move the
 * build hints, buttons and reward energy forward. A win on M1 saves completion and moves the menu
 * tutorial on. In the menu, the tutorial leads through upgrades and map picks, keeping its
 * progress in `PlayerPrefs` under the tutorial step key.
 */
using System.Linq;
using TDTK;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Reads the saved tutorial step each time, so asserts see what was actually stored, not
    /// in-memory state.
    /// </summary>
    static int Step { get { return PlayerPrefs.GetInt(TutorialManager.PrefsKeyTutStep); } }

    [Fact]
    public void MapTutorial_IntroPausesUntilClosed_WavesBringHintsButtonsAndResources_WinMovesTheMenuStep()
    {
        Game.New();
        // The intro window appears 1.2 s after load and sets the time scale to 0. Only the Gatling
        // build button shows at first.
        Game.Run("load M1", "wait 1.2");
        Assert.True(Game.Active("Tut Window Build Drag"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Active("Build Gatling"));
        Assert.False(Game.Active("Build Warden"));

        // A press inside the window at 640,360 keeps it open. A press at 10,10 closes it, resumes
        // time and shows the build tooltip, which hides once tower 18 is built.
        Game.Run("press 640 360");
        Assert.True(Game.Active("Tut Window Build Drag"));
        Game.Run("press 10 10");
        Assert.False(Game.Active("Tut Window Build Drag"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Game.Active("Tut Tooltip"));
        Game.Run("call TDTK.TDTK.TowerBuilt 18");
        Assert.False(Game.Active("Tut Tooltip"));

        // Wave 4 adds the Warden button, gives 70 energy and brings the tooltip back until tower
        // 21 is built.
        Game.Run("call TDTK.TDTK.NewWave 4");
        Assert.True(Game.Active("Build Warden"));
        Assert.False(Game.Active("Build Cannon"));
        Assert.Equal(70, ResourceManager.gained.Last());
        Game.Run("call TDTK.TDTK.TowerBuilt 18");
        Assert.True(Game.Active("Tut Tooltip"));
        Game.Run("call TDTK.TDTK.TowerBuilt 21");
        Assert.False(Game.Active("Tut Tooltip"));

        // Winning marks map 1 done and moves the menu tutorial to the first upgrade step.
        Game.Run("call TDTK.GameControl.GameOver true");
        Assert.Equal(1, PlayerPrefs.GetInt(TutorialManager.PrefsKeyTutMap1));
        Assert.Equal((int)TutorialManager.TutStep.Upgrade1, Step);
    }

    [Fact]
    public void MapTutorial_NextHintReplacesTheButtonOfAnUnbuiltTower()
    {
        Game.New();
        Game.Run("load M1", "wait 1.2", "press 10 10", "call TDTK.TDTK.NewWave 4");
        TutTooltip tooltip = Game.Get<TutTooltip>("Tut Tooltip");
        // The tooltip's layout shows a copy of the Warden build button followed by an image.
        Assert.Equal(new[] { "Build Warden(Clone)", "Image" }, tooltip.layoutGroup.transform.Cast<Transform>().Select(t => t.name));
    }

    [Fact]
    public void MapTutorial_WinRewardUnlocksTeslaAndHoldsTheGameOverWindow()
    {
        Game.New();
        Game.Run("load M2", "wait 1.2", "press 10 10");
        Assert.Equal(1f, Time.timeScale);
        // A loss leaves the map-2 flag at 0. A win holds the game-over window for the reward, and
        // after 2.6 s the reward unlocks Tesla (id 6) in all three lists.
        Game.Run("call TDTK.GameControl.GameOver false");
        Assert.Equal(0, PlayerPrefs.GetInt(TutorialManager.PrefsKeyTutMap2));

        Game.Run("call TDTK.GameControl.GameOver true");
        Assert.True(UIGameOver.isWaitShowWindowReward);
        Game.Run("wait 2.6");
        Assert.True(Game.Active("Tut Window"));
        Assert.Contains(6, Game.Player.TowerCanBuy);
        Assert.Contains(Game.Player.TowerUnlocked, t => t.IDPrefab == 6);
        Assert.Contains(6, DataController.Instance().CurrentUnlockTowerID);
        Game.Run("press 10 10");
        Assert.False(UIGameOver.isWaitShowWindowReward);
        Assert.False(Game.Active("Tut Window"));
    }

    [Fact]
    public void MapTutorial_RestartReplays_DoneOrLockedTutorialDoesNothing()
    {
        Game.New();
        Game.Run("load M1", "wait 1.2", "press 10 10");
        Assert.True(Game.Active("Tut Tooltip"));
        // The second creep shown replaces the first, so the info text is Crawler's "Normal" line.
        Game.Run("Tut Creep Info ShowCreepInfo Drone", "Tut Creep Info ShowCreepInfo Crawler");
        Assert.Equal("<color=#c0c0c0ff>Normal</color>", Game.Text("MonsteInfoText[0]"));
        // Restarting hides the tooltip and replays the intro after 1.2 s. The time scale is reset
        // by hand because that window paused the game.
        Game.Run("call TutorialManager.OnRestartLevel");
        Assert.False(Game.Active("Tut Tooltip"));
        Game.Run("wait 1.2");
        Assert.True(Game.Active("Tut Window Build Drag"));
        Time.timeScale = 1f;

        // With map 1 saved as done, or the tutorial locked, the manager stays inactive and no
        // window opens or pauses time.
        PlayerPrefs.SetInt(TutorialManager.PrefsKeyTutMap1, 1);
        Game.Run("load M1", "wait 1.2");
        Assert.False(Game.Active("Tutorial Manager"));
        Assert.False(Game.Active("Tut Window Build Drag"));

        TutorialManager._isLockTutorial = true;
        Game.Run("load M3Bonus", "wait 1.2");
        Assert.False(Game.Active("Tutorial Manager"));
        Assert.False(Game.Active("Tut Window"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MenuTutorial_LeadsThroughTheUpgradesThenMap2DifficultyAndStart()
    {
        // Tutorial step 1 opens the upgrade prompt after 0.5 s. Each click on the highlighted
        // clone steps through the panel, the tower and the buy, and the short waits let each step
        // appear.
        Game.New(tutStep: 1);
        Game.Run("wait 0.5");
        Assert.Equal("Turret <b>upgrades</b> are available! Go for it!", Game.Text("textContent"));
        Game.Run("click Tut.Clone.Object", "wait 0.2");
        Assert.True(Game.Active("Upgrade Panel"));
        Game.Run("click Tut.Clone.Object", "wait 0.2");
        Assert.True(Game.Active("Scroll View Detail"));
        Game.Run("click Tut.Clone.Object/Status Button", "wait 0.2");
        Assert.Equal(1, Game.Player.TowerUnlocked.Single(t => t.IDPrefab == 18).UnlockLevel);
        Game.Run("click Tut.Clone.Object", "wait 1.5");
        Assert.Equal((int)TutorialManager.TutStep.Upgrade2, Step);

        Game.Run("click Tut.Clone.Object", "wait 0.2", "click Tut.Clone.Object/Status Button", "wait 0.2");
        Assert.Equal(1, Game.Player.TowerUnlocked.Single(t => t.IDPrefab == 2).UnlockLevel);
        // The dark cover ends the upgrade steps, closes the panel and outlines Normal for map 2.
        // Starting map 2 moves the step on to M3 and loads the map.
        Game.Run("click Tut Dark Cover", "wait 0.2");
        Assert.Equal((int)TutorialManager.TutStep.M2, Step);
        Assert.False(Game.Active("Upgrade Panel"));
        Assert.True(Game.Active("Outline Normal"));

        Game.Run("click Map 2", "wait 0.2", "click Panel Map Info/Button Normal", "wait 0.2", "click Button Start");
        Assert.Equal((int)TutorialManager.TutStep.M3, Step);
        Game.Run("wait 2.1");
        Assert.Equal("M2", Game.Scene);
    }

    [Fact]
    public void MenuTutorial_MapStepsAdvanceOnlyWhenTheirMapIsConfirmed()
    {
        // At step M3 only a click on map 3 moves the step on. At M4, map 4 ends the tutorial with
        // the free-items message.
        Game.New(tutStep: (int)TutorialManager.TutStep.M3);
        Game.Run("click Map 2");
        Assert.Equal((int)TutorialManager.TutStep.M3, Step);
        Game.Run("click Map 3");
        Assert.Equal((int)TutorialManager.TutStep.M4, Step);

        Game.Run("load Menu", "wait 0.1", "click Map 3", "click Map 4");
        Assert.Equal((int)TutorialManager.TutStep.None, Step);
        Assert.Equal("You got some free items! Remember to use them in emergent situations.", Game.Text("textContent"));
    }
}
