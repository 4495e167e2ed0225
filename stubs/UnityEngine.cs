// Stand-in for the Unity engine (UnityEngine): the objects, components and services that the game's scripts call.
// Lifecycle calls, coroutines, tweens and scene loads run on the simulated frame loop in FrameLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Only the bool conversion treats a destroyed object as gone here: no == operator is
        /// defined, so "o == null" on a destroyed object is false, unlike Unity, whose == also
        /// reports destroyed objects as null.
        /// </summary>
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject original works here, since any other type fails the cast with
            // InvalidCastException; Unity clones a component's whole object and returns the copied
            // component.
            return (T)(Object)GameObject.Copy((GameObject)(Object)original, parent);
        }

        /// <summary>
        /// Destruction takes effect at once here, while Unity defers it until after the current
        /// frame's update; a destroyed component also stays in its object's list, so GetComponent
        /// can still return it.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go) go.DestroyTree();
            else o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            var t = (o as GameObject ?? ((Component)o).gameObject).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.kept = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        private bool active = true;

        public GameObject(string name) : this(name, true) { }

        private GameObject(string name, bool root)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (root) Roots.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            return c;
        }

        private void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            return Walk(this, true).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Deactivating sends no OnDisable here, unlike Unity, which calls OnDisable on each
        /// enabled behaviour that stops being active.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value && activeInHierarchy) FrameLoop.Activate(this);
        }

        public static GameObject Find(string name)
        {
            return Roots.SelectMany(r => Walk(r, true)).FirstOrDefault(g => g.name == name);
        }

        /// <summary>The object and its descendants in hierarchy order; activeOnly skips inactive branches.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject root, bool activeOnly)
        {
            if (root.destroyed || activeOnly && !root.active) yield break;
            yield return root;
            foreach (var child in root.transform.children.ToArray())
                foreach (var g in Walk(child.gameObject, activeOnly))
                    yield return g;
        }

        internal void DestroyTree()
        {
            // Only OnDisable is sent; OnDestroy is never called here, unlike Unity.
            if (activeInHierarchy) FrameLoop.Deactivate(this);
            foreach (var g in Walk(this, false).ToList())
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            transform.SetParent(null);
            Roots.Remove(this);
        }

        internal static GameObject Copy(GameObject source, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            }
            if (parent == null) Roots.Add(copy); else copy.transform.SetParent(parent);
            if (copy.activeInHierarchy) FrameLoop.Activate(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, false) { active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        // Copies the public (serialized) fields, pointing references into the source tree at the copy.
        private static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            for (var t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                // Only public fields are copied here; Unity also copies private fields marked
                // SerializeField.
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(target, Remap(f.GetValue(source), map));
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Events.UnityEvent e) return e.CopyFor(map);
            if (value is Object[] array)
            {
                var result = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) result.SetValue(Remap(array[i], map), i);
                return result;
            }
            // Plain class instances and lists are shared with the source by reference here, while
            // a Unity clone gets its own serialized copies and its list entries are remapped like
            // arrays.
            return value;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        /// <summary>
        /// The world position is not kept here: localPosition stays as it was, unlike Unity's
        /// one-argument SetParent. A null parent also leaves the object out of the root list, so
        /// nothing that walks the roots finds it, whereas Unity makes it a scene root.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this);
            else GameObject.Roots.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
        }

        public void Translate(float x, float y, float z)
        {
            localPosition = new Vector3(localPosition.x + x, localPosition.y + y, localPosition.z + z);
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// The owner's active state is not checked here; Unity refuses to start a coroutine on an
        /// inactive object and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return FrameLoop.StartCoroutine(this, routine); }
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public void Play() { }
        public void Stop() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public sealed class WaitForSeconds
    {
        public WaitForSeconds(float seconds) { Seconds = seconds; }
        internal float Seconds { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute { }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }

    public static class Input
    {
        /// <summary>True for the frame after a tap (FrameLoop.Tap).</summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && FrameLoop.MouseDown; }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        private static void Write(object message, LogType type)
        {
            Console.Error.WriteLine(message);
            Application.RaiseLog(Convert.ToString(message), string.Empty, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static int targetFrameRate;
        public static event LogCallback logMessageReceivedThreaded;
        /// <summary>Raised by Quit; the host ends on it.</summary>
        public static event Action quitting;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { quitting?.Invoke(); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) FrameLoop.Call(() => call());
        }

        // A copy whose listeners on objects of a copied tree call the copies instead.
        internal UnityEvent CopyFor(Dictionary<object, object> map)
        {
            // Every listener is carried over here, including those added at runtime through
            // AddListener; Unity's Instantiate carries only persistent listeners set in the
            // inspector.
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (var call in listeners)
                copy.listeners.Add(call.Target != null && map.TryGetValue(call.Target, out var target)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method)
                    : call);
            return copy;
        }
    }
}
