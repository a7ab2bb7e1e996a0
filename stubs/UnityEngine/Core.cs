// Stand-in for the game engine's core (UnityEngine): object lifetime, GameObject and components,
// messages called in the engine's order, coroutines, time, and the frame loop the host drives.
// Nothing is drawn; this only lets the project's scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// The type passed here is ignored, so AddComponent never adds a component named by
    /// RequireComponent, unlike Unity, which adds any missing required component before the one
    /// asked for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Unity only warns and keeps nothing when given an object that is not a root or on a
            // root; this stub instead marks the root of that object's hierarchy as kept.
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Clone(original, parent, null, null); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType<Object>().FirstOrDefault(type.IsInstanceOfType); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.objects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var c in go.components) if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        private bool active = true;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.go = this;
            components.Add(transform);
            Engine.objects.Add(this);
            foreach (var t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return Engine.MakeRectTransform(this);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            Engine.FillEmptySerialized(c);
            components.Add(c);
            Engine.Created(c);
            return c;
        }

        public T GetComponent<T>() { return Engine.Find<T>(this, false, false).FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return Engine.Find<T>(this, false, false).ToArray(); }
        /// <summary>
        /// The starting object's own components are returned even when it is inactive, and children
        /// are tested only by activeSelf. Unity differs: without includeInactive it returns
        /// components only from GameObjects that are active in the hierarchy.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) { return Engine.Find<T>(this, true, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Engine.Find<T>(this, true, includeInactive).ToArray(); }
        public T GetComponentInParent<T>()
        {
            // No object in the chain is checked for being active, unlike Unity, whose
            // GetComponentInParent without includeInactive returns components only from active
            // GameObjects.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return Engine.Find<Component>(go, true, false).FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && go.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
    }

    public class Coroutine { internal IEnumerator routine; internal MonoBehaviour owner; }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = this };
            // On an inactive object, Advance fails at once, the routine never runs and a Coroutine
            // is still returned with nothing said. Unity instead logs an error that the coroutine
            // couldn't be started because the game object is inactive.
            Engine.RunCoroutine(co);
            return co;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Every frame counts as exactly Engine.FrameTime seconds, unlike Unity, where this is the
        /// measured length of the last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : Engine.FrameTime * timeScale; } }
        /// <summary>
        /// This keeps the frame's value while FixedUpdate runs, unlike Unity, where Time.time
        /// inside FixedUpdate returns the fixed step's own time.
        /// </summary>
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>
    /// The host's side of the engine: runs frames, keeps every live object and sends the messages.
    /// </summary>
    public static class Engine
    {
        /// <summary>Seconds one frame takes.</summary>
        public const float FrameTime = 0.02f;

        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        internal static readonly List<GameObject> objects = new List<GameObject>();

        /// <summary>Every live object, inactive ones too, in creation order (for the host's lookups).</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToList(); } }
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static int deferDepth;
        private static readonly List<Component> deferred = new List<Component>();
        private static float fixedTimeOwed;
        internal static bool inFrame;
        internal static string pendingScene;

        /// <summary>Runs one frame: FixedUpdate and physics, Start, Update, coroutines, LateUpdate, OnGUI, then destroys and scene loads.</summary>
        public static void Step()
        {
            inFrame = true;
            Time.unscaledTime += FrameTime;
            Time.time += Time.deltaTime;
            fixedTimeOwed += Time.deltaTime;
            foreach (var b in LiveBehaviours()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            while (fixedTimeOwed >= Time.fixedDeltaTime * 0.999f && Time.timeScale > 0f)
            {
                fixedTimeOwed -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try { Broadcast("FixedUpdate"); Physics.Step(); }
                finally { Time.inFixedStep = false; }
            }
            Broadcast("Update");
            foreach (var co in coroutines.ToList()) Advance(co);
            Broadcast("LateUpdate");
            // OnGUI is sent once per frame here, unlike Unity, which calls it several times a
            // frame: for layout, for repaint and for each input event.
            Broadcast("OnGUI");
            Input.EndFrame();
            inFrame = false;
            foreach (var d in pendingDestroy.Where(d => d.at <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null) SceneManagement.SceneManager.Load();
        }

        public static void Step(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }

        /// <summary>Destroys every object, kept ones too, and clears the loop's state (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            coroutines.Clear();
            pendingDestroy.Clear();
            pendingScene = null;
            QuitRequested = false;
            Time.timeScale = 1f;
            Input.Clear();
            Physics.Clear();
        }

        /// <summary>Creates objects with their Awake and OnEnable held back until build returns, as a scene loads.</summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth == 0)
            {
                var list = deferred.ToList();
                deferred.Clear();
                foreach (var c in list) Wake(c);
            }
        }

        internal static IEnumerable<Behaviour> LiveBehaviours()
        {
            return objects.ToList().Where(g => !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).Where(b => !b.destroyed && b.awoken);
        }

        private static void Broadcast(string message)
        {
            foreach (var b in LiveBehaviours()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, message);
        }

        private static MethodInfo Method(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
            return messages[(type, message)] = m;
        }

        /// <summary>Calls the named message on a behaviour if it has one; a coroutine-returning message is started.</summary>
        public static void Send(Component c, string message, object arg = null)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed) return;
            var m = Method(c.GetType(), message);
            if (m == null) return;
            object result;
            try { result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            // As the engine does, an exception in a message is logged and the frame goes on.
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); return; }
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
        }

        /// <summary>Sends a message with one argument to every behaviour on the object.</summary>
        public static void SendToObject(GameObject go, string message, object arg)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) if (c is Behaviour b && b.enabled && b.awoken) Send(c, message, arg);
        }

        internal static void Created(Component c)
        {
            if (deferDepth > 0) deferred.Add(c);
            else Wake(c);
        }

        private static void Wake(Component c)
        {
            if (c.destroyed || c.awoken || !c.gameObject.activeInHierarchy) return;
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed) Send(c, "OnEnable");
            if (c is AudioSource audio && audio.playOnAwake && audio.enabled) audio.Play();
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            var all = Find<Component>(go, true, false).ToList();
            foreach (var c in all)
            {
                if (nowActive && !c.awoken) { if (deferDepth > 0) deferred.Add(c); else Wake(c); }
                else if (c.awoken && c is Behaviour b && b.enabled) Send(c, nowActive ? "OnEnable" : "OnDisable");
            }
            if (!nowActive) coroutines.RemoveAll(co => co.owner != null && all.Contains(co.owner));
        }

        internal static IEnumerable<T> Find<T>(GameObject go, bool children, bool includeInactive)
        {
            foreach (var c in go.components) if (c is T t && !c.destroyed) yield return t;
            if (!children) yield break;
            foreach (var child in go.transform.children.ToList())
                if (includeInactive || child.gameObject.activeSelf)
                    foreach (var t in Find<T>(child.gameObject, true, includeInactive)) yield return t;
        }

        internal static void RunCoroutine(Coroutine co)
        {
            if (Advance(co)) coroutines.Add(co);
        }

        /// <summary>Runs a coroutine to its next yield, whatever it yields; false when it has ended.</summary>
        private static bool Advance(Coroutine co)
        {
            // Each yield resumes on the next frame after Update, whatever the yielded value is. In
            // Unity, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate or a yielded Coroutine
            // hold the routine longer or resume it at another point in the frame.
            bool alive = (co.owner == null || (!co.owner.destroyed && co.owner.gameObject.activeInHierarchy)) && co.routine.MoveNext();
            if (!alive) coroutines.Remove(co);
            return alive;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            pendingDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                go.transform.SetParent(null, true);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c.awoken && c.go.activeInHierarchy && c is Behaviour b && b.enabled) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                // A Transform destroyed on its own is marked destroyed here but stays in the list,
                // unlike Unity, which refuses to destroy a Transform by itself and logs an error.
                if (!(c is Transform)) c.go.components.Remove(c);
                coroutines.RemoveAll(co => ReferenceEquals(co.owner, c));
                Physics.Removed(c);
            }
            else obj.destroyed = true;
        }

        internal static RectTransform MakeRectTransform(GameObject go)
        {
            var old = go.transform;
            if (old is RectTransform existing) return existing;
            var rt = new RectTransform { go = go };
            rt.CopyFrom(old);
            go.components[0] = rt;
            go.transform = rt;
            rt.TakePlaceOf(old);
            return rt;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        /// <summary>Leaves no serialized list, array, string or curve null, as the engine's loader does.</summary>
        internal static void FillEmptySerialized(Component c)
        {
            foreach (var f in Fields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t == typeof(AnimationCurve)) f.SetValue(c, new AnimationCurve());
            }
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also instantiate assets that are neither GameObject nor Component; here
            // any such object throws this same ArgumentException as a null would.
            if (sourceGo == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CloneTree(sourceGo, map);
                copy.name = sourceGo.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                else
                {
                    copy.transform.position = position ?? sourceGo.transform.position;
                    copy.transform.rotation = rotation ?? sourceGo.transform.rotation;
                }
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform))
                        foreach (var f in Fields(src.GetType())) f.SetValue(pair.Value, Remap(f.GetValue(src), map));
                foreach (var pair in map) if (pair.Value is Component c && !(c is Transform)) deferred.Add(c);
            });
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            if (src.transform is RectTransform) MakeRectTransform(go);
            go.transform.CopyFrom(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            if (!src.activeSelf) go.SetActive(false);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.go = go;
                go.components.Add(clone);
                map[c] = clone;
                if (c is Behaviour b) ((Behaviour)clone).enabled = b.enabled;
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value != null && value.GetType().IsSerializable && value.GetType().IsClass && value.GetType().Assembly != typeof(object).Assembly)
            {
                var copy = memberwiseClone.Invoke(value, null);
                for (var t = value.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Remap(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
