// Stand-in for Unity: the engine core (objects, components, messages, frames, coroutines, scenes, quitting).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum FindObjectsSortMode { None, InstanceID }

    public enum RuntimeInitializeLoadType { BeforeSceneLoad }

    /// <summary>Marks a static method that the host runs once at start, before the first scene.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }

    public class Object
    {
        internal bool destroyed, pendingDestroy;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override string ToString() => name;

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.pendingDestroy) return;
            obj.pendingDestroy = true;
            EngineLoop.pendingDestroys.Add(obj);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject clone = EngineLoop.CloneTree(original);
            clone.name = original.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            clone.SetActive(original.activeSelf);
            return clone;
        }

        public static void DontDestroyOnLoad(Object obj) => ((obj as Component)?.gameObject ?? (GameObject)obj).keptOnLoad = true;

        /// <summary>
        /// In this stub sortMode is ignored and results always come in hierarchy order; Unity sorts
        /// by instance ID when asked.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object =>
            EngineLoop.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.roots.Add(this);
            // Every new object gets a RectTransform in this stub, where Unity gives a plain
            // Transform.
            Attach(new RectTransform());
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            EngineLoop.Refresh(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            EngineLoop.FillSerializedFields(component);
            Attach(component);
            if (activeInHierarchy) EngineLoop.Wake(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() =>
            EngineLoop.Subtree(gameObject).Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal EngineLoop.Routine routine;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var running = new EngineLoop.Routine { owner = this, steps = routine };
            // This stub starts a coroutine and runs its first step even on an inactive object;
            // Unity refuses to start a coroutine there and logs an error.
            if (EngineLoop.Step(running)) EngineLoop.routines.Add(running);
            return new Coroutine { routine = running };
        }

        public void StopCoroutine(Coroutine coroutine) => EngineLoop.routines.Remove(coroutine.routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    /// <summary>What the host calls to run the program: frames, the object list and quitting.</summary>
    public static class EngineLoop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public double wakeAt;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static string pendingScene;
        static int frameCount;
        static double clock;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Every live object, active or not, in hierarchy order.</summary>
        public static IEnumerable<GameObject> AllObjects() => roots.ToArray().SelectMany(Subtree);

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            if (root.destroyed) yield break;
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            clock += deltaTime;
            Time.deltaTime = deltaTime;
            // Only Start, Update and coroutine steps run in a frame here; Unity also sends
            // LateUpdate and FixedUpdate, which this stub never calls.
            Component[] live = Running().ToArray();
            foreach (Component c in live.Where(c => !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
            foreach (Component c in live.Where(c => !c.destroyed && c.started)) Send(c, "Update");
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < frameCount && clock >= r.wakeAt - 1e-6 && !Step(r)) routines.Remove(r);
            }
            FlushDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject root in roots.Where(g => !g.keptOnLoad).ToArray()) DestroyNow(root);
                // An unregistered scene name throws here, after the old scene is destroyed; Unity
                // logs an error and keeps the current scene.
                SceneManagement.SceneManager.builders[scene]();
            }
        }

        /// <summary>Ends the running program: every object goes, actions are disabled, input and prefs are reset.</summary>
        public static void Quit()
        {
            FlushDestroys();
            foreach (GameObject root in roots.ToArray()) DestroyNow(root);
            routines.Clear();
            pendingScene = null;
            frameCount = 0;
            clock = 0;
            InputSystem.InputSystem.Reset();
            PlayerPrefs.prefs = null;
        }

        static IEnumerable<Component> Running() =>
            AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray())
                .Where(c => c is MonoBehaviour m && m.awoken && m.enabled);

        internal static bool Step(Routine r)
        {
            try
            {
                if (!r.steps.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            r.frame = frameCount;
            // Any yielded value other than WaitForSeconds waits exactly one frame in this stub;
            // Unity waits until a yielded IEnumerator or Coroutine finishes.
            r.wakeAt = clock + (r.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }

        internal static void Send(Component c, string message)
        {
            Type type = c.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed) Send(c, "OnEnable");
        }

        internal static void Refresh(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                foreach (GameObject g in Subtree(go).Where(g => g.activeInHierarchy).ToArray())
                    foreach (Component c in g.components.ToArray()) Wake(c);
            }
            else if (!now && wasActive)
            {
                Disable(go);
            }
        }

        static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c.awoken && c is Behaviour b && b.enabled) Send(c, "OnDisable");
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) Disable(child.gameObject);
        }

        static void FlushDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object o in batch)
                {
                    if (o is GameObject g) DestroyNow(g);
                    else DestroyComponent((Component)o, ((Component)o).gameObject.activeInHierarchy);
                }
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            GameObject[] all = Subtree(go).ToArray();
            bool[] wasActive = all.Select(g => g.activeInHierarchy).ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                foreach (Component c in all[i].components.ToArray()) DestroyComponent(c, wasActive[i]);
                all[i].destroyed = true;
            }
            go.transform.Detach();
        }

        static void DestroyComponent(Component c, bool wasActive)
        {
            if (c.destroyed) return;
            if (c.awoken && wasActive && c is Behaviour b && b.enabled) Send(c, "OnDisable");
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
        }

        internal static GameObject CloneTree(GameObject original)
        {
            var clone = new GameObject(original.name) { active = false };
            RectTransform from = (RectTransform)original.transform, to = (RectTransform)clone.transform;
            to.anchoredPosition = from.anchoredPosition;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            to.rotation = from.rotation;
            foreach (Component c in original.components.Skip(1).Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                // Fields are copied as they stand, so references to objects inside the original
                // tree still point at the originals; Unity's Instantiate points them at the
                // matching clones.
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, f.GetValue(c));
                clone.Attach(copy);
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject);
                childClone.transform.SetParent(clone.transform, false);
                childClone.active = child.gameObject.active;
            }
            return clone;
        }

        /// <summary>As Unity's serializer does, null events, lists, arrays and serializable classes start empty.</summary>
        internal static void FillSerializedFields(Component c)
        {
            for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                             || (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)))
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>The host registers the code that builds a scene under the scene's name.</summary>
        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        public static void LoadScene(string sceneName) => EngineLoop.pendingScene = sceneName;
    }
}
