using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: plays the engine's part (builds the scenes, runs the frames) and reads typed
/// commands, one a line, as a player's clicks.
/// </summary>
public static class Program
{
    /// <summary>What only a paid purchase grants: the store's callbacks.</summary>
    static readonly Regex StoreCallbacks = new Regex("^(ActiveDoubleGold|ActivePack[1-3]|Box[1-3]Bought)$");

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    public static void Start()
    {
        GameData.Load();
        SceneManager.sceneLoaded += Scenes.OnSceneLoaded;
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
    }

    public static void Run(string line)
    {
        line = Regex.Replace(line, "\\s+# .*$", "");
        List<string> words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
        if (words.Count == 0 || words[0].StartsWith("#")) return;
        Console.WriteLine("> " + line);
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait":
                Engine.Advance(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "show":
                Show(Find(rest));
                return;
            case "click":
                Button button = Find(rest).GetComponent<Button>();
                if (button == null) Console.WriteLine("(no button)");
                else if (!button.interactable) Console.WriteLine("(not interactable)");
                button?.Click();
                break;
            case "tap":
                if (!Engine.Tap(Find(rest))) Console.WriteLine("(nothing happens: no enabled collider)");
                break;
            case "press":
                Input.Press(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "drag":
                Find(string.Join(" ", words.Skip(1).Take(words.Count - 2))).GetComponent<EnhancedScroller>().Drag(float.Parse(words.Last(), CultureInfo.InvariantCulture));
                break;
            case "load":
                SceneManager.LoadScene(rest);
                break;
            case "call":
                CallStatic(words[1], words.Skip(2).ToList());
                break;
            default:
                CallComponent(words);
                break;
        }
        Engine.Frame();
    }

    /// <summary>
    /// A scene object by name, active ones first; "name#2" is the second of that name and
    /// "parent/child" a child found under a parent.
    /// </summary>
    public static GameObject Find(string path)
    {
        GameObject found = TryFind(path);
        if (found == null) throw new ArgumentException("no object named " + path);
        return found;
    }

    static GameObject TryFind(string path)
    {
        IEnumerable<GameObject> candidates = Engine.Scene();
        GameObject found = null;
        foreach (string part in path.Split('/'))
        {
            Match m = Regex.Match(part, "^(.*?)(?:#(\\d+))?$");
            int index = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) - 1 : 0;
            found = candidates.Where(go => go.name == m.Groups[1].Value).OrderBy(go => go.activeInHierarchy ? 0 : 1).Skip(index).FirstOrDefault();
            if (found == null) return null;
            candidates = Engine.Scene().Where(go => IsUnder(go.transform, found.transform));
        }
        return found;
    }

    static bool IsUnder(Transform t, Transform parent)
    {
        for (t = t.parent; t != null; t = t.parent) if (t == parent) return true;
        return false;
    }

    static void Show(GameObject go)
    {
        Console.WriteLine(go.name + ": " + (go.activeInHierarchy ? "active" : "inactive"));
        if (!go.activeInHierarchy) return;
        foreach (Graphic g in go.GetComponentsInChildren<Graphic>())
        {
            string text = g is Text t ? t.text : g is TextMeshProUGUI tmp ? tmp.text : null;
            if (!string.IsNullOrEmpty(text)) Console.WriteLine("  " + g.name + ": " + text);
        }
    }

    /// <summary>"Type.Method args": a static call, for the utilities and the kit's events.</summary>
    static void CallStatic(string target, List<string> args)
    {
        int dot = target.LastIndexOf('.');
        Type type = new[] { typeof(DataController).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes()).First(t => t.FullName == target.Substring(0, dot));
        MethodInfo method = type.GetMethods(BindingFlags.Static | BindingFlags.Public).First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Count);
        Print(Invoke(method, null, args), method.ReturnType);
    }

    /// <summary>"object Method args": a UI event's call of a component's method, or a value set on it.</summary>
    static void CallComponent(List<string> words)
    {
        for (int k = words.Count - 1; k >= 1; k--)
        {
            GameObject go = TryFind(string.Join(" ", words.Take(k)));
            if (go == null) continue;
            List<string> args = words.Skip(k + 1).ToList();
            foreach (Component c in go.GetComponents<Component>())
            {
                MethodInfo method = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == words[k] && m.GetParameters().Length == args.Count);
                PropertyInfo property = c.GetType().GetProperty(words[k]);
                if (method != null && StoreCallbacks.IsMatch(method.Name))
                {
                    Console.WriteLine("refused: " + method.Name + " is the store's callback");
                    return;
                }
                if (method != null)
                {
                    Print(Invoke(method, c, args), method.ReturnType);
                    return;
                }
                if (property != null && property.CanWrite && args.Count == 1)
                {
                    property.SetValue(c, Convert(args[0], property.PropertyType));
                    return;
                }
            }
        }
        throw new ArgumentException("unknown command: " + string.Join(" ", words));
    }

    static object Invoke(MethodInfo method, object target, List<string> args)
    {
        ParameterInfo[] ps = method.GetParameters();
        try
        {
            return method.Invoke(target, args.Select((a, i) => Convert(a, ps[i].ParameterType)).ToArray());
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }

    static void Print(object value, Type type)
    {
        if (type != typeof(void)) Console.WriteLine("= " + (value is System.Collections.IEnumerable e && !(value is string) ? string.Join(", ", e.Cast<object>()) : value));
    }

    static object Convert(string s, Type type)
    {
        if (type == typeof(string)) return s;
        if (type.IsEnum) return Enum.Parse(type, s);
        if (type == typeof(Vector2) || type == typeof(Vector3))
        {
            float[] xy = s.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            return type == typeof(Vector2) ? (object)new Vector2(xy[0], xy[1]) : new Vector3(xy[0], xy[1], xy.Length > 2 ? xy[2] : 0);
        }
        if (type == typeof(PointerEventData)) return new PointerEventData(EventSystem.current) { delta = new Vector2(float.Parse(s, CultureInfo.InvariantCulture), 0) };
        if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return GameData.Find(s);
        return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }
}
