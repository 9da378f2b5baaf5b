// Stand-in for the Unity engine's object model: objects, components, the life cycle, frames, coroutines and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        /// <summary>
        /// Returns only the name; Unity's Object.ToString adds the type in parentheses after it.
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.pendingDestroy.Add(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of a child object's hierarchy, so the whole hierarchy is kept; Unity
            // only accepts root objects and logs a warning for any other.
            go.transform.root.gameObject.keepOnLoad = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            // Searches only GameObjects and components of the scene, so unlike Unity it never
            // returns a loaded ScriptableObject.
            foreach (GameObject go in Engine.SceneObjects())
                if (go.activeInHierarchy)
                {
                    if (go is T t) return t;
                    foreach (Component c in go.components) if (c is T tc && !c.destroyed) return tc;
                }
            return null;
        }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, isAsset, keepOnLoad;
        public Transform transform;
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Gives the new object a RectTransform, where Unity's constructor adds a plain Transform.
        /// </summary>
        public GameObject(string name) : this(name, new RectTransform()) { }
        internal GameObject(string name, Transform t)
        {
            this.name = name;
            transform = t;
            t.gameObject = this;
            components.Add(t);
            Engine.all.Add(this);
        }

        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        internal bool inScene { get { return !destroyed && !transform.root.gameObject.isAsset; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (!inScene) return;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t && !c.destroyed) return t; return default(T); }
        public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            // Runs Activate on the whole object and its children, not only on the new component as
            // Unity does; during Engine.Build the Awake waits for the build's end, where Unity
            // calls it at once.
            if (inScene && activeInHierarchy) Engine.Activate(this);
            return c;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>()
        {
            return transform.Descendants().Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }
        /// <summary>
        /// Compares the whole name, so unlike Unity a path of a parent and child joined by a slash
        /// finds nothing.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool enabledSelf = true;
        [NonSerialized] internal bool awoken, onEnabled, started;
        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) { onEnabled = true; Engine.Send(this, "OnEnable"); }
                else if (onEnabled) { onEnabled = false; Engine.Send(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled { get { return enabledSelf && gameObject.activeInHierarchy && !destroyed; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in Engine.coroutines) if (c.owner == this) c.done = true; }
        /// <summary>
        /// An unknown method name is silently skipped by Send when due, where Unity logs an error.
        /// </summary>
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time }); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly IEnumerator routine;
        float resumeAt;
        int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready { get { return Engine.frame >= resumeFrame && Time.time + Engine.Epsilon >= resumeAt; } }

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            resumeFrame = Engine.frame + 1;
            // Only WaitForSeconds delays; any other yielded value, a Coroutine or nested
            // IEnumerator included, resumes on the next frame, whereas Unity waits for a yielded
            // coroutine to finish.
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class Time
    {
        public static float time, deltaTime, timeSinceLevelLoad, realtimeSinceStartup;
        public static float timeScale = 1f;
    }

    /// <summary>The engine's player loop. Host-side: Advance runs frames; the rest is internal.</summary>
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float due; }

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static int frame;
        internal static bool building;
        internal static string pendingScene;
        static float fixedAccumulator;
        public const float FrameTime = 1f / 30f;
        internal const float Epsilon = 1e-3f;

        internal static IEnumerable<GameObject> SceneObjects() { return all.Where(go => go.inScene).ToList(); }

        internal static IEnumerable<Behaviour> Behaviours(GameObject root)
        {
            return root.transform.Descendants().SelectMany(t => t.gameObject.components).OfType<Behaviour>().ToList();
        }

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return messageCache[(type, name)] = m;
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        /// <summary>Awake and OnEnable for every behaviour that has just become active.</summary>
        internal static void Activate(GameObject root)
        {
            if (building) return;
            foreach (Behaviour b in Behaviours(root))
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                if (b.enabled && !b.onEnabled && b.gameObject.activeInHierarchy) { b.onEnabled = true; Send(b, "OnEnable"); }
            }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (Behaviour b in Behaviours(root))
            {
                if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                foreach (Coroutine c in coroutines) if (c.owner == b) c.done = true;
            }
        }

        /// <summary>Runs the host's scene building with Awake deferred until every serialized field is set.</summary>
        public static void Build(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null)) Activate(go);
        }

        /// <summary>Host-side: marks an object built by the host as a prefab or asset, outside the scene.</summary>
        public static T AsPrefab<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            go.isAsset = true;
            return obj;
        }

        /// <summary>Host-side: every object of the scene, active or not.</summary>
        public static List<GameObject> Scene() { return SceneObjects().ToList(); }

        /// <summary>Host-side: a click on a scene object; OnMouseDown reaches it only while its collider is enabled.</summary>
        public static bool Tap(GameObject go)
        {
            Collider c = go.GetComponent<Collider>();
            Collider2D c2 = go.GetComponent<Collider2D>();
            if (!go.activeInHierarchy || !((c != null && c.enabled) || (c2 != null && c2.enabled))) return false;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) if (b.isActiveAndEnabled) Send(b, "OnMouseDown");
            return true;
        }

        /// <summary>Host-side: advances the game by this many seconds in frames.</summary>
        public static void Advance(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            // Real time also advances by one fixed frame per step, not by wall-clock time as in
            // Unity.
            Time.realtimeSinceStartup += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;

            // Destroy waits for the end of the frame and new objects start next frame, so one list serves the frame.
            List<Behaviour> live = SceneObjects().SelectMany(g => g.components).OfType<Behaviour>().Where(b => !b.destroyed).ToList();
            foreach (Behaviour b in live)
                if (!b.started && b.isActiveAndEnabled && b.awoken) { b.started = true; Send(b, "Start"); }
            for (fixedAccumulator += Time.deltaTime; fixedAccumulator >= 0.02f; fixedAccumulator -= 0.02f)
                foreach (Behaviour b in live) if (b.started && b.isActiveAndEnabled) Send(b, "FixedUpdate");
            // LateUpdate is never sent, unlike Unity, which calls it after every Update.
            foreach (Behaviour b in live) if (b.started && b.isActiveAndEnabled) Send(b, "Update");

            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.Ready && !c.owner.destroyed) c.Step();
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);

            foreach (Invocation inv in invokes.Where(i => i.due <= Time.time + Epsilon).ToList())
            {
                invokes.Remove(inv);
                if (!inv.target.destroyed) Send(inv.target, inv.method);
            }
            Input.EndFrame();
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                List<Object> batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad)) DestroyNow(go);
                invokes.RemoveAll(i => i.target.destroyed);
                SceneManagement.SceneManager.Open(scene);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component comp)
            {
                if (comp is Behaviour b)
                {
                    if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                    if (b.awoken) Send(b, "OnDestroy");
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                return;
            }
            GameObject go = (GameObject)o;
            foreach (Transform t in go.transform.Descendants().Reverse().ToList())
            {
                foreach (Component c in t.gameObject.components.ToList()) DestroyNow(c);
                t.gameObject.destroyed = true;
                all.Remove(t.gameObject);
            }
            go.transform.SetParent(null);
        }

        /// <summary>Copies a hierarchy with its components and field values; references inside point at the copy.</summary>
        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyObject(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            Activate(copy);
            return map[original];
        }

        static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            Transform t = (Transform)Activator.CreateInstance(src.transform.GetType());
            GameObject go = new GameObject(src.name, t) { activeSelfFlag = src.activeSelfFlag };
            map[src] = go;
            map[src.transform] = t;
            foreach (Component c in src.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            t.Attach(parent);
            foreach (Transform child in src.transform.children.ToList()) CopyObject(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of game scripts are skipped even with SerializeField, and
                    // private fields of this stub's own types are copied without it; Unity copies
                    // public fields and SerializeField private ones.
                    bool serialized = f.IsPublic || type.Assembly == typeof(Engine).Assembly;
                    if (serialized && !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        internal static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Events.UnityEventBase e) return e.CopyWith(x => (Object)CopyValue(x, map));
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // An instance of a plain Serializable class is shared between the original and the
            // copy, whereas Unity's Instantiate gives the copy its own instance.
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static Scene active;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        internal static void Open(string sceneName)
        {
            active = new Scene { name = sceneName };
            Time.timeSinceLevelLoad = 0;
            Debug.Log("Scene loaded: " + sceneName);
            // The host's sceneLoaded handlers run before any Awake or OnEnable of the new scene,
            // since Build defers those; in Unity sceneLoaded comes after both.
            Engine.Build(() => sceneLoaded?.Invoke(active, LoadSceneMode.Single));
        }
    }
}
