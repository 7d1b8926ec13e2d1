// A plain stand-in for the Unity engine's core, not Unity itself: objects, transforms, behaviours,
// frames, input and levels, with only what the game's scripts and their host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() where T : Component
        {
            foreach (var o in Engine.objects)
                if (o.activeInHierarchy && o.GetComponent<T>() is T found) return found;
            return null;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // A component original fails here and the rotation is ignored, unlike Unity, which
            // clones the component's object and applies the rotation.
            var copy = (original as GameObject).Clone(null);
            copy.transform.position = position;
            return copy as T;
        }

        /// <summary>
        /// A component passed here fails the cast, unlike Unity, which destroys just that
        /// component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// No OnEnable or OnDisable message is sent here, unlike Unity, which sends them when the
        /// object's activity changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() => Attach(new T());
        public T GetComponent<T>() where T : class => components.Find(c => c is T) as T;

        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour m) Engine.Call(m, methodName, value);
        }

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            foreach (var c in components)
                if (!(c is Transform)) copy.Attach(c.Copy());
            foreach (var child in transform.children) child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        // Setting the parent keeps the world position, as Unity does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var at = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = at;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public void Translate(Vector3 translation) => position += translation;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.now + time));
        public static void print(object message) => Debug.Log(message);
    }

    // The host's side of the engine: the live objects, and Frame, which plays one frame.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour by, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(MonoBehaviour by, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        internal static double now;

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;
            var live = new List<MonoBehaviour>();
            foreach (var o in objects)
                foreach (var c in o.components)
                    if (c is MonoBehaviour m && o.activeInHierarchy) live.Add(m);
            foreach (var m in live)
                if (!m.started) { m.started = true; Call(m, "Start"); }
            foreach (var m in live) Call(m, "Update");
            foreach (var r in routines.ToArray())
                if (r.at <= now) { routines.Remove(r); Resume(r.by, r.routine); }
            foreach (var i in invokes.ToArray())
                if (i.at <= now) { invokes.Remove(i); Call(i.by, i.method); }
            foreach (var m in live) Call(m, "LateUpdate");
            Input.buttonDown = Input.buttonUp = false;
            foreach (var o in doomed) { o.transform.parent = null; Kill(o); }
            doomed.Clear();
            if (Application.next == null) return;
            var level = Application.next;
            Application.next = null;
            foreach (var o in objects.ToArray()) Kill(o);
            routines.Clear();
            invokes.Clear();
            Application.loadedLevel = Array.IndexOf(Application.levels, level);
            Application.build(level);
        }

        // Calls a behaviour's method by name, private ones too, as Unity does for its messages.
        internal static void Call(MonoBehaviour m, string method, params object[] args)
        {
            if (m && m.gameObject.activeInHierarchy)
                m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Resume(MonoBehaviour by, IEnumerator routine)
        {
            if (by && routine.MoveNext())
                routines.Add((by, routine, now + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        static void Kill(GameObject o)
        {
            o.destroyed = true;
            objects.Remove(o);
            foreach (var c in o.components) c.destroyed = true;
            foreach (var child in o.transform.children) Kill(child.gameObject);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        // Set by the host for the next frame.
        public static bool buttonDown, buttonUp;
        /// <summary>
        /// Only button 0 is ever down or up in this stub, unlike Unity, which also reports the
        /// other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
    }

    public static class Application
    {
        // The host registers its level names, in build order, and the builder of a named level.
        public static string[] levels = { };
        public static Action<string> build;
        internal static string next;

        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(string name) => next = name;
        public static void LoadLevel(int index) => next = levels[index];
        /// <summary>
        /// This stub only logs the address, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Open " + url);
    }
}
