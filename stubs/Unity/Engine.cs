// Stand-in for the Unity engine's core: Object, GameObject, Component, Transform, MonoBehaviour,
// coroutines, and the frame loop and scene loading that Unity runs. Engine is what the start (host/)
// and the tests use to drive it: settings, scene builders, frames of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objname;
        public virtual string name { get { return objname; } set { objname = value; } }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.clone(original); }
        public static void Destroy(Object obj) { if (!(obj is null)) Engine.destroyqueue.Add(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.kept = true;
        }

        // destroyed objects compare equal to null, as in Unity
        public static bool operator ==(Object a, Object b)
        {
            bool anull = a is null || a.destroyed, bnull = b is null || b.destroyed;
            return anull || bnull ? anull && bnull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object b ? this == b : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives the bare name, whereas Unity's Object.ToString adds the type in parentheses after
        /// the name.
        /// </summary>
        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true, kept, prefab;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inscene)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, so GetComponent<RectTransform>() never
            // gives null; in Unity, a plain new GameObject has only a Transform.
            transform = new RectTransform();
            attach(transform);
            if (inscene) Engine.roots.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            if (value) Engine.wake(this); else Engine.sleep(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            attach(c);
            Engine.wake(this);
            return c;
        }
        internal void attach(Component c) { c.gameObject = this; components.Add(c); }

        /// <summary>
        /// Matches the name only, whereas Unity's GameObject.Find also treats a name containing '/'
        /// as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return Engine.walk(true).FirstOrDefault(g => g.name == name); }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, whereas Unity throws for a
        /// tag missing from the tag manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.walk(true).Where(g => g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        internal Transform parentnode;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent { get { return parentnode; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Only moves the node and leaves localScale as it was, whereas Unity's SetParent keeps the
        /// world position, rotation and scale by default and so may change localScale.
        /// </summary>
        public void SetParent(Transform p)
        {
            bool wasin = Engine.inscene(gameObject);
            if (parentnode != null) parentnode.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentnode = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(gameObject);
            if (!wasin) Engine.wake(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchoredPosition;
        public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Starts even on an inactive object, whereas Unity refuses and logs an error when the
        /// GameObject is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.start(this, routine); }
        public void StopAllCoroutines() { Engine.dropowner(this); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int stepped;
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public static class Engine
    {
        // settings, given by the start (host/) from the environment
        public static string datapath = "data";
        public static string baseurl;
        public static string facebook;
        public static string picture;
        public static float step = 0.05f;

        // what went wrong in a callback: Unity logs it and goes on, so does the stand-in
        public static readonly List<string> errors = new List<string>();
        public static string scene { get; private set; }
        public static bool quit;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyqueue = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static double time;
        internal static float delta, scale = 1f;
        internal static int frame;
        internal static string pending;
        static bool building;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void register(string name, Action builder) { builders[name] = builder; }

        // a GameObject that is an asset, not in the scene: Instantiate copies it into the scene
        public static GameObject prefab(GameObject go)
        {
            roots.Remove(go);
            go.prefab = true;
            return go;
        }

        public static void reset()
        {
            foreach (var go in roots.ToList()) kill(go);
            roots.Clear(); destroyqueue.Clear(); routines.Clear(); errors.Clear();
            time = 0; delta = 0; scale = 1f; frame = 0; pending = null; scene = null; quit = false;
            Random.state = new System.Random(101);
            PlayerPrefs.load();
            UnityEngine.Purchasing.UnityPurchasing.reset();
            UTNotifications.Manager.Instance = new UTNotifications.Manager();
            Facebook.Unity.FB.reset();
        }

        public static void load(string name)
        {
            pending = null;
            foreach (var go in roots.Where(g => !g.kept).ToList()) kill(go);
            scene = name;
            Console.WriteLine("scene: " + name);
            building = true;
            try { builders[name](); }
            finally { building = false; }
            foreach (var go in roots.ToList()) wake(go);
        }

        public static void wait(float seconds) { frames((int)Math.Ceiling(seconds / step - 0.0001)); }

        public static void frames(int n)
        {
            for (int k = 0; k < n && !quit; k++) runframe();
            PlayerPrefs.flush();
        }

        /// <summary>
        /// Sends only Awake, Start and Update, so OnEnable, OnDisable, OnDestroy, LateUpdate,
        /// FixedUpdate and the other Unity messages never run here.
        /// </summary>
        static void runframe()
        {
            WWW.waitall();
            frame++;
            delta = step * scale;
            time += delta;
            foreach (var b in behaviours().Where(b => b.awoken && !b.started && b.enabled).ToList())
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy || b.started) continue;
                b.started = true;
                call(b, "Start");
            }
            foreach (var b in behaviours().Where(b => b.started && b.enabled).ToList())
                if (!b.destroyed && b.gameObject.activeInHierarchy) call(b, "Update");
            foreach (var r in routines.ToList())
                if (!r.done && r.stepped < frame && ready(r)) resume(r);
            foreach (var o in destroyqueue.ToList())
            {
                if (o is GameObject go) { detach(go); kill(go); }
                else if (o is Component c && !c.destroyed) { c.gameObject.components.Remove(c); c.destroyed = true; dropowner(c); }
            }
            destroyqueue.Clear();
            if (pending != null) load(pending);
        }

        internal static float now { get { return (float)time; } }

        // every object of the scene in tree order (active ones only when asked)
        public static IEnumerable<GameObject> walk(bool activeonly)
        {
            var stack = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) if (!roots[i].destroyed) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                if (activeonly && !go.self) continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        static IEnumerable<MonoBehaviour> behaviours()
        {
            return walk(true).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
        }

        internal static bool inscene(GameObject go)
        {
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            return !go.prefab && !go.destroyed && roots.Contains(go);
        }

        internal static void wake(GameObject go)
        {
            if (building || !go.activeInHierarchy || !inscene(go)) return;
            foreach (var g in subtree(go).Where(g => g.activeInHierarchy).ToList())
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    if (!b.awoken) { b.awoken = true; call(b, "Awake"); }
        }

        // coroutines stop when their object is deactivated, as in Unity
        internal static void sleep(GameObject go)
        {
            var gone = new HashSet<GameObject>(subtree(go));
            routines.RemoveAll(r => gone.Contains(r.owner.gameObject));
        }

        static IEnumerable<GameObject> subtree(GameObject go)
        {
            yield return go;
            foreach (var c in go.transform.children.ToList()) foreach (var g in subtree(c.gameObject)) yield return g;
        }

        static void detach(GameObject go)
        {
            var p = go.transform.parentnode;
            if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
        }

        static void kill(GameObject go)
        {
            foreach (var g in subtree(go).ToList())
            {
                g.destroyed = true;
                foreach (var c in g.components) { c.destroyed = true; dropowner(c); }
            }
            roots.Remove(go);
        }

        internal static void dropowner(Component c) { routines.RemoveAll(r => r.owner == c); }

        static void call(MonoBehaviour b, string message)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var m))
            {
                for (var t = b.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = m;
            }
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, null);
                if (r is IEnumerator e) start(b, e);
            }
            catch (TargetInvocationException ex) { fail(b.GetType().Name + "." + message, ex.InnerException); }
        }

        internal static void fail(string where, Exception ex)
        {
            string line = where + ": " + ex.GetType().Name + ": " + ex.Message;
            errors.Add(line + "\n" + ex.StackTrace);
            Console.Error.WriteLine("error: " + line + "\n" + ex.StackTrace);
        }

        // ---- coroutines
        internal static Coroutine start(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Coroutine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            resume(r);
            return r;
        }

        static bool ready(Coroutine r)
        {
            switch (r.wait)
            {
                case WaitForSeconds _: return now >= r.until;
                case WWW w: return w.isDone;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        static void resume(Coroutine r)
        {
            r.stepped = frame;
            try
            {
                while (r.stack.Count > 0)
                {
                    var e = r.stack.Peek();
                    if (!e.MoveNext()) { r.stack.Pop(); continue; }
                    r.wait = e.Current;
                    if (r.wait is IEnumerator inner) { r.stack.Push(inner); continue; }
                    if (r.wait is WaitForSeconds s) r.until = now + s.seconds;
                    return;
                }
            }
            catch (Exception ex) { fail(r.owner.GetType().Name + " coroutine", ex); }
            r.done = true;
            routines.Remove(r);
        }

        // ---- Instantiate: the whole tree is copied, references inside it point at the copies
        internal static Object clone(Object original)
        {
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = copytree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c) copyfields(c, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            roots.Add(copy);
            wake(copy);
            return (Object)map[original];
        }

        static GameObject copytree(GameObject src, Dictionary<object, object> map)
        {
            var copy = new GameObject(src.name, false) { tag = src.tag, self = src.self };
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                copy.attach(cc);
                map[c] = cc;
            }
            foreach (var child in src.transform.children)
            {
                var cg = copytree(child.gameObject, map);
                cg.transform.parentnode = copy.transform;
                copy.transform.children.Add(cg.transform);
            }
            return copy;
        }

        static void copyfields(Component from, Component to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.Name == "parentnode") continue;
                    // Copies every instance field, private ones included, and shares lists and
                    // other plain reference objects with the original, whereas Unity's Instantiate
                    // copies only serialized fields and gives the clone its own copies of
                    // serialized lists.
                    f.SetValue(to, remap(f.GetValue(from), map));
                }
            }
        }

        static object remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
