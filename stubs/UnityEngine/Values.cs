// Stand-in for the Unity engine's values and services: vectors, Mathf, Random, Debug, PlayerPrefs, Input, assets, physics and audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 0 ? this / m : zero; } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public override bool Equals(object o) { return o is Vector3 v && v == this; }
        public override int GetHashCode() { return (x, y, z).GetHashCode(); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Abs(int i) { return Math.Abs(i); }
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0, 1); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        /// <summary>
        /// Unity's Random.value can also return 1.0, but NextDouble here never does.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed value in this stub; in Unity, Screen.height is the current screen height in
        /// pixels.
        /// </summary>
        public static int height = 720;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0f) { return prefs.TryGetValue(key, out object v) ? (float)v : defaultValue; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        /// <summary>
        /// Does nothing in this stub; Unity writes the preferences to disk.
        /// </summary>
        public static void Save() { }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    /// <summary>The host sets the pointer for one frame.</summary>
    public static class Input
    {
        static bool mouseDown;
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];
        /// <summary>
        /// Only button 0 can report a press here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        /// <summary>Host-side: a press at this point during the next frame.</summary>
        public static void Press(float x, float y) { mousePosition = new Vector3(x, y, 0); mouseDown = true; }
        internal static void EndFrame() { mouseDown = false; }
    }

    public class Shader
    {
        static readonly List<string> ids = new List<string>();
        public static int PropertyToID(string name)
        {
            if (!ids.Contains(name)) ids.Add(name);
            return ids.IndexOf(name);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(int id) { return floats.TryGetValue(id, out float v) ? v : 0f; }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot argument is ignored here, unlike Unity, which stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture.name }; }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Empty in this stub; Unity sets the trigger parameter on the animator.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
    }

    public class Collider2D : Behaviour { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns any Camera found, unlike Unity, which returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        /// <summary>
        /// Returns the position unchanged; Unity projects it into screen pixels.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public struct RaycastHit { }

    /// <summary>Every object is on layer 0; colliders are spheres at their object's position.</summary>
    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy && (layerMask & 1) != 0)
                .SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled);
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            int n = 0;
            foreach (Collider c in Colliders(layerMask))
                if (n < results.Length && (c.transform.position - position).magnitude <= radius + c.radius) results[n++] = c;
            return n;
        }

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask)
        {
            int n = 0;
            foreach (Collider c in Colliders(layerMask))
            {
                Vector3 to = c.transform.position - origin;
                float along = Vector3.Dot(to, direction);
                if (along < 0 || along > maxDistance + c.radius || n >= results.Length) continue;
                // The hit records stay empty here; Unity fills in point, normal, distance and
                // collider.
                if ((to - direction * along).magnitude <= radius + c.radius)
                    results[n++] = new RaycastHit();
            }
            return n;
        }
    }

    public class AudioClip : Object { }

    /// <summary>Playing writes what plays and at what volume to the log.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public void Play() { Debug.Log("Audio: " + (clip != null ? clip.name : "none") + (loop ? " (loop)" : "") + " at volume " + volume); }
        public void PlayOneShot(AudioClip c) { Debug.Log("Audio: " + (c != null ? c.name : "none") + " at volume " + volume); }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>The analytics service is not there: each event goes to the log and to a list the host can read.</summary>
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
