// Stand-in for Unity's engine (UnityEngine): the host's side of the player loop - frames, messages, invokes, coroutines, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // host: the example, the tests and the other stand-ins drive the engine through this class
    public static class Engine
    {
        internal class Call { public MonoBehaviour target; public string method; public double due; public int frame; public bool dead; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static double time;
        internal static int frame, defer;
        internal static string pendingScene;

        public static string SceneName { get; private set; } = "";
        public static bool QuitRequested;
        internal static event Action Tweens;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterResource(string path, Object asset) => resources[path] = asset;
        public static void SetLayer(string name, int index) => layers[name] = index;
        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);

        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name) { asset = true };
            objects.Remove(g);
            version++;
            return g;
        }

        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed).ToList();
        public static GameObject Find(string name) => objects.FirstOrDefault(g => !g.destroyed && g.name == name);

        public static void Broadcast(string message, params object[] args)
        {
            foreach (var b in Live()) if (b.awoken && Active(b)) Send(b, message, args);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Step();
        }

        public static void Step()
        {
            frame++;
            time += Time.deltaTime;
            Starts();
            if (Time.timeScale > 0)
            {
                Pass("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            Starts();
            Pass("Update");
            foreach (var c in invokes.ToArray())
                if (!c.dead && c.frame < frame && time >= c.due - 1e-6)
                {
                    c.dead = true;
                    if (c.target != null) Send(c.target, c.method);
                }
            invokes.RemoveAll(c => c.dead);
            foreach (var c in coroutines.ToArray())
                if (!c.done && frame > c.frame && (!(c.wait is WaitForSeconds) || time >= c.until - 1e-6))
                    Advance(c);
            coroutines.RemoveAll(c => c.done);
            Pass("LateUpdate");
            try { Tweens?.Invoke(); } catch (Exception e) { Report(e, "DOTween", "Update"); }
            Destroys();
            if (pendingScene != null) { Load(); Destroys(); }
        }

        static void Destroys()
        {
            for (var due = Due(); due.Count > 0; due = Due())
                foreach (var d in due) DestroyNow(d.obj);
            if (objects.RemoveAll(g => g.destroyed) > 0) version++;
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray())
                if (g.transform.m_Parent == null && !g.destroyed) DestroyNow(g);
            objects.Clear(); version++; invokes.Clear(); coroutines.Clear(); destroys.Clear();
            Input.Clear();
            Physics2D.Clear();
            pendingScene = null;
            SceneName = "";
            Time.timeScale = 1;
            time = 0;
            defer = 0;
            QuitRequested = false;
            Tweens = null;
        }

        static List<(Object obj, double due)> Due()
        {
            var due = destroys.Where(d => time >= d.due - 1e-6).ToList();
            destroys.RemoveAll(d => time >= d.due - 1e-6);
            return due;
        }

        static void Load()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var g in objects.ToArray())
                if (g.transform.m_Parent == null && !g.keep) DestroyNow(g);
            if (objects.RemoveAll(g => g.destroyed) > 0) version++;
            SceneName = name;
            var build = scenes[name];
            defer++;
            try { build(); }
            catch (Exception e) { Report(e, build.Method.DeclaringType?.Name, build.Method.Name); }
            finally { defer--; }
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy) Wake(g);
        }

        // what is active, rebuilt after any change to objects, components, activity or parents
        internal static int version, snapVersion = -1;
        static List<MonoBehaviour> live;
        internal static List<Collider2D> colliders;
        internal static List<Rigidbody2D> bodies;

        internal static void Snap()
        {
            if (snapVersion == version) return;
            snapVersion = version;
            live = new List<MonoBehaviour>(); colliders = new List<Collider2D>(); bodies = new List<Rigidbody2D>();
            foreach (var g in objects)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is MonoBehaviour b) { if (b.enabled) live.Add(b); }
                        else if (c is Collider2D k) { if (k.enabled) { k.attached = k.body; colliders.Add(k); } }
                        else if (c is Rigidbody2D r) bodies.Add(r);
        }

        static List<MonoBehaviour> Live()
        {
            Snap();
            return live;
        }

        static bool Active(MonoBehaviour b) => !b.destroyed && b.enabled && (version == snapVersion || b.gameObject.activeInHierarchy);

        internal static IEnumerable<Component> Components(Type t) =>
            objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).Where(t.IsInstanceOfType).ToList();

        static void Pass(string message)
        {
            foreach (var b in Live())
                if (b.started && Active(b)) Send(b, message);
        }

        static void Starts()
        {
            foreach (var b in Live())
                if (!b.started && b.awoken && Active(b))
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
        }

        internal static void Wake(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b) Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.enabledSent && b.gameObject.activeInHierarchy) { b.enabledSent = true; Send(b, "OnEnable"); }
        }

        internal static void Disable(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b) { Disable(b); Stop(b); }
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (!b.enabledSent) return;
            b.enabledSent = false;
            Send(b, "OnDisable");
        }

        static void Stop(MonoBehaviour b)
        {
            foreach (var c in coroutines) if (c.owner == (object)b) c.done = true;
        }

        static void DestroyNow(Object o)
        {
            if (o == null) return;
            version++;
            if (o is GameObject g)
            {
                var all = g.Subtree().ToList();
                foreach (var x in all) if (x.activeInHierarchy && !x.asset) Disable(x);
                foreach (var x in all)
                    foreach (var c in x.components.ToArray())
                        if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                g.transform.m_Parent?.children.Remove(g.transform);
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) Drop(c);
                }
            }
        }

        static void Drop(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                Stop(b);
                invokes.RemoveAll(i => i.target == (object)b);
            }
        }

        internal static void Advance(Coroutine c)
        {
            var top = c.routine;
            bool more;
            try { more = top.MoveNext(); }
            catch (Exception e)
            {
                var t = top.GetType();
                var n = t.Name;
                Report(e, t.DeclaringType?.Name ?? n, n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n);
                c.done = true;
                return;
            }
            if (!more) { c.done = true; return; }
            var y = top.Current;
            c.wait = y;
            c.frame = frame;
            c.until = y is WaitForSeconds w ? time + w.seconds : 0;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static object Send(MonoBehaviour b, string name, params object[] args)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, name, args.Length), out var m))
            {
                for (var x = type; x != null && m == null && x != typeof(MonoBehaviour); x = x.BaseType)
                {
                    var ms = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(i => i.Name == name).ToList();
                    m = ms.FirstOrDefault(i => i.GetParameters().Length == args.Length) ?? ms.FirstOrDefault(i => i.GetParameters().Length == 0);
                }
                methods[(type, name, args.Length)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException, type.Name, name); }
            catch (Exception e) { Report(e, type.Name, name); }
            return null;
        }

        internal static void Report(Exception e, string cls, string method)
        {
            Console.WriteLine($"{e.GetType().Name} in {cls}.{method}: {e.Message}");
            var line = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            if (line != null) Console.WriteLine("  " + line);
        }
    }
}
