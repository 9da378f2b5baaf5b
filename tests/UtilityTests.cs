/*
 * Checks smaller helpers. The info dialog pauses and resumes time, and the analytics calls record
 * events with their labels and totals. It also checks `MathUtils` physics buffers, float
 * comparison and caches, digit formatting and UI hit tests and cloning, the blinking image, the
 * FPS label and the scrolling background shader.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class UtilityTests
{
    [Fact]
    public void InfoDialog_ShowFillsAndPauses_HideResumesOnce()
    {
        Game.New();
        Game.Run("load M3", "wait 0.1");
        // A second Show replaces the first dialog's content and the game stays paused.
        Game.Run("Info Dialog Show Gatling \"Fast turret\" 120", "Info Dialog Show Cannon Slow 40");
        Assert.True(Game.Active("Info Dialog Window"));
        Assert.Equal("Cannon", Game.Text("InfoTextTitle"));
        Assert.Equal("40", Game.Text("DPSText"));
        Assert.Equal(0f, Time.timeScale);

        // Hide resumes time once. A second Hide while time is paused leaves it at 0, so only the
        // hide that closes the dialog resumes it.
        Game.Run("Info Dialog Hide");
        Assert.False(Game.Active("Info Dialog Window"));
        Assert.Equal(1f, Time.timeScale);
        Time.timeScale = 0f;
        Game.Run("Info Dialog Hide");
        Assert.Equal(0f, Time.timeScale);
        Time.timeScale = 1f;
    }

    [Fact]
    public void Analytics_EachCallSendsItsCustomEventWithLabelsAndTotals()
    {
        Analytics.events.Clear();
        UnityAnalyticController.LogMapBegin(2, "M3", 1, 2);
        UnityAnalyticController.LogMapBegin(2, "M3", 5, -1);
        UnityAnalyticController.LogMapEnd(1, "M2", "win", 3, 120f, 500, 900,
            new Dictionary<string, int> { { "Gatling", 3 }, { "Cannon", 2 } },
            new Dictionary<string, int> { { "Gatling", 2 }, { "Cannon", 4 } });
        UnityAnalyticController.LogMapEnd(1, "M2", "lose", 20, 10f, 500, 0, new Dictionary<string, int>(), new Dictionary<string, int>());
        UnityAnalyticController.LogUseSkill("Nuke", "M2", 33f);
        UnityAnalyticController.LogTowerUnlock("Tesla", 1, "M2", 800f);

        // Each call adds exactly one event, in call order. Inputs 1 and 2 map to Bonus and Heroic,
        // and 5 and -1 fall back to Unknown.
        Assert.Equal(new[] { "map_begin", "map_begin", "map_end", "map_end", "use_skill", "tower_unlock" }, Analytics.events.Select(e => e.Key));
        Assert.Equal("Bonus", Analytics.events[0].Value["type_mode"]);
        Assert.Equal("Heroic", Analytics.events[0].Value["hard_mode"]);
        Assert.Equal("map_id_2", Analytics.events[0].Value["map_index"]);
        Assert.Equal("Unknown", Analytics.events[1].Value["type_mode"]);
        Assert.Equal("Unknown", Analytics.events[1].Value["hard_mode"]);
        // 5 is the sum of the first dictionary (3+2) and 4 the largest value in the second, and
        // empty dictionaries give 0.
        Assert.Equal(5, Analytics.events[2].Value["tower_built"]);
        Assert.Equal(4, Analytics.events[2].Value["tower_max_level"]);
        Assert.Equal(0, Analytics.events[3].Value["tower_max_level"]);
        Assert.Equal("Nuke", Analytics.events[4].Value["skill_name"]);
        Assert.Equal(1, Analytics.events[5].Value["level_unlock"]);
    }

    [Fact]
    public void MathUtils_BuffersCountsComparisonRoundingCachesAndTableRandom()
    {
        Game.New();
        GameObject near = new GameObject("Near");
        Collider nearCollider = near.AddComponent<Collider>();
        near.transform.position = new Vector3(1, 0, 0);
        GameObject far = new GameObject("Far");
        far.AddComponent<Collider>();
        far.transform.position = new Vector3(5, 0, 0);

        // Only the collider at x=1 is within radius 1. A sphere cast along +x for 10 units reaches
        // both, and the count getters report the last call's hits.
        Collider[] hits = MathUtils.OverlapSphere(Vector3.zero, 1f, ~0);
        Assert.Equal(1, MathUtils.GetLastOverlapSphereCount());
        Assert.Same(nearCollider, hits[0]);
        MathUtils.SphereCastAll(Vector3.zero, 0.5f, new Vector3(10, 0, 0), 10f, ~0);
        Assert.Equal(2, MathUtils.GetLastSphereCastAllCount());

        // With `compareRange` at 0, 1.005 counts as larger. With 0.01, it counts as equal, and
        // 0.98 is still smaller. The range is reset to 0 for later tests.
        Assert.Equal(1, MathUtils.CompareFloat(1.005f, 1f));
        MathUtils.compareRange = 0.01f;
        Assert.Equal(0, MathUtils.CompareFloat(1.005f, 1f));
        Assert.Equal(-1, MathUtils.CompareFloat(0.98f, 1f));
        MathUtils.compareRange = 0f;

        Assert.Equal(3f, MathUtils.Round(-2.6f));
        // Repeated requests return the same cached string and wait objects.
        Assert.Same(MathUtils.GetIntString(7), MathUtils.GetIntString(7));
        Assert.Same(MathUtils.GetWaitForSeconds(1f), MathUtils.GetWaitForSeconds(1f));

        Assert.Equal(5, MathUtils.Range(5, 5));
        // The int range excludes its upper bound (0–3 for 0–4), and the float range stays between
        // 10 and 20.
        Assert.All(Enumerable.Range(0, 400).Select(i => MathUtils.Range(0, 4)), v => Assert.InRange(v, 0, 3));
        Assert.All(Enumerable.Range(0, 400).Select(i => MathUtils.Range(10f, 20f)), v => Assert.InRange(v, 10f, 20f));
    }

    [Fact]
    public void StringFormatAndUi_DigitStrings_CursorOverUi_HoveredElement_Clone()
    {
        // `Number00` keeps the last two digits with a leading zero and sign (123 gives "23", -5
        // gives "-05"). `Number0` keeps the last digit.
        Assert.Equal("23", StringFormatUtils.Number00(123));
        Assert.Equal("07", StringFormatUtils.Number00(7));
        Assert.Equal("-05", StringFormatUtils.Number00(-5));
        Assert.Equal("7", StringFormatUtils.Number0(47));

        Game.New();
        GameObject planet = Program.Find("Planet 1");
        // The press at 100,650 lands on Planet 1, and the one at 640,300 hits no UI.
        Input.Press(100, 650);
        Assert.True(TDTK.UI.IsCursorOnUI());
        Assert.Same(planet, TDTK.UI.GetHoveredUIElement(new Vector2(100, 650)));
        Input.Press(640, 300);
        Assert.False(TDTK.UI.IsCursorOnUI());
        Assert.Null(TDTK.UI.GetHoveredUIElement(new Vector2(640, 300)));

        // The clone shares the parent, is offset by the given vector and takes the new name.
        // Without a name it keeps the source's name.
        GameObject copy = TDTK.UI.Clone(planet, "Copy", new Vector3(0, 10, 0));
        Assert.Equal("Copy", copy.name);
        Assert.Same(planet.transform.parent, copy.transform.parent);
        Assert.Equal(planet.transform.localPosition + new Vector3(0, 10, 0), copy.transform.localPosition);
        Assert.Equal("Planet 1", TDTK.UI.Clone(planet).name);
    }

    [Fact]
    public void SmallBehaviours_BlinkFpsAndShaderOffset()
    {
        Game.New();
        Image blink = Game.Get<Image>("Blink");
        // The blink alpha drops to 0.3 at 0.6 s and returns to 1 at 1.2 s.
        Game.Run("wait 0.6");
        Assert.Equal(0.3f, blink.color.a);
        Game.Run("wait 0.6");
        Assert.Equal(1f, blink.color.a);
        Assert.Equal("30", Game.Get<ShowFPS>("FPS").text.text);
        // Reloading the menu leaves only one FPS counter in the scene.
        Game.Run("load Menu", "wait 0.1");
        Assert.Single(Engine.Scene(), go => go.GetComponent<ShowFPS>() != null);

        Material material = Game.Get<RawImage>("Background Scroll").material;
        int position = Shader.PropertyToID("position");
        // The listener sets the shader's position value to 3. Destroying the background resets the
        // material to 0 on the next frame.
        Game.Run("Background Scroll ListenerMethod 2,0");
        Assert.Equal(3f, material.GetFloat(position));
        Object.Destroy(Program.Find("Background Scroll"));
        Engine.Frame();
        Assert.Equal(0f, material.GetFloat(position));
    }
}
