/*
 * Gives tests one place to reset shared state and short helpers over the program's script runner
 * and object lookup. The first New starts the program; every New then destroys root objects,
 * resets prefs, the time scale and static fields, and reloads the Menu with one frame run. Since
 * all this state is static, the assembly attribute turns off parallel test runs.
 */
using System.Linq;
using System.Reflection;
using AlienDemons.Data;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example as the program does, then gives each test a new game: the objects kept
/// across scenes destroyed, the saved settings cleared, and the menu loaded afresh.
/// </summary>
public static class Game
{
    static bool started;

    /// <summary>tutStep is the saved menu tutorial step; 6 is TutorialManager.TutStep.None.</summary>
    public static void New(int tutStep = 6, bool firstStart = false)
    {
        if (!started)
        {
            Program.Start();
            started = true;
        }
        foreach (GameObject go in Engine.Scene().Where(g => g.transform.parent == null)) Object.Destroy(go);
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt(TutorialManager.PrefsKeyTutStep, tutStep);
        Time.timeScale = 1f;
        TutorialManager._isLockTutorial = false;
        UnityEngine.Analytics.Analytics.events.Clear();
        // The flag is stored inverted: firstStart true sets isFirstLoading to false, and the
        // default sets it to true.
        SetStatic(typeof(newFirstLoading), "isFirstLoading", !firstStart);
        SetStatic(typeof(ShowFPS), "isInstance", false);
        SetStatic(typeof(TutorialManager), "_onButtonClick", null);
        SetStatic(typeof(Singleton<ServicesManager>), "instance", null);
        Run("load Menu");
        Engine.Frame();
    }

    static void SetStatic(System.Type type, string field, object value)
    {
        // Only non-public static fields are searched; an unknown name makes GetField return null,
        // and the SetValue call then throws.
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    public static T Get<T>(string name)
    {
        return Program.Find(name).GetComponent<T>();
    }

    public static string Text(string name)
    {
        GameObject go = Program.Find(name);
        // Reads a legacy UI Text if the object has one, and otherwise its TextMeshProUGUI.
        return go.GetComponent<Text>() != null ? go.GetComponent<Text>().text : go.GetComponent<TextMeshProUGUI>().text;
    }

    public static bool Active(string name)
    {
        return Program.Find(name).activeInHierarchy;
    }

    public static UserData Player { get { return DataController.Instance()._UserData; } }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }
}
