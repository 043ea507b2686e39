// Stand-in for the Unity engine's player loop: scenes, messages, coroutines, the frame, input and contacts.
// The start (example/) and the tests drive it through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitFor;
        internal float resumeAt;
        internal bool done;
    }

    public static class Engine
    {
        public const float FixedStep = 0.02f;
        /// <summary>Held by the frame; the scripts' socket threads that touch objects wait for the frame to end.</summary>
        internal static readonly object World = new object();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Queue<Action> posted = new Queue<Action>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        static string pendingScene;
        static bool building;
        internal static float time, fixedTime, deltaTime, unscaledDelta;
        internal static bool inFixed;

        /// <summary>The open scene's name.</summary>
        public static string SceneName { get; private set; }
        /// <summary>Set by Application.Quit: the loop ends.</summary>
        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Builds a registered scene at once (the engine's first scene).</summary>
        public static void OpenScene(string name)
        {
            lock (World) Open(name);
        }

        static void Open(string name)
        {
            foreach (GameObject g in roots.ToList())
                if (!g.kept) DestroyNow(g);
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("no scene " + name);
            SceneName = name;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject g in roots.ToList()) Awaken(g);
        }

        internal static void LoadScene(string name) => pendingScene = name;

        /// <summary>Runs an action between frames; safe from any thread.</summary>
        public static void Post(Action action) { lock (posted) posted.Enqueue(action); }

        /// <summary>Holds a key down for the next frame.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);
        /// <summary>Held this frame and not the frame before.</summary>
        internal static bool KeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);

        static readonly Stopwatch wall = Stopwatch.StartNew();
        static double lastFrame;

        /// <summary>Runs the loop for the given real time, a frame every 1/60 s; a frame's time counts from the one before, in this run or the last.</summary>
        public static void Run(double seconds)
        {
            double end = wall.Elapsed.TotalSeconds + seconds;
            while (!QuitRequested && wall.Elapsed.TotalSeconds < end)
            {
                double now = wall.Elapsed.TotalSeconds;
                // A frame's time is clamped to 0.001–0.1 s, so a 0.5 s stall advances time by only
                // 0.1, which runs at most five fixed steps of 0.02.
                Frame((float)Math.Min(0.1, Math.Max(0.001, now - lastFrame)));
                lastFrame = now;
                double wait = 1.0 / 60 - (wall.Elapsed.TotalSeconds - now);
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        /// <summary>Runs the loop until the condition holds or the real time runs out; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, double seconds)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds && !QuitRequested)
            {
                if (condition()) return true;
                Run(0.05);
            }
            return condition();
        }

        /// <summary>One frame: Start, fixed steps, Update, coroutines, then the end of the frame.</summary>
        public static void Frame(float dt)
        {
            lock (World) RunFrame(dt);
        }

        static void RunFrame(float dt)
        {
            FrameCount++;
            unscaledDelta = dt;
            deltaTime = dt;
            time += dt;
            List<Action> actions;
            lock (posted) { actions = posted.ToList(); posted.Clear(); }
            foreach (Action a in actions) Guard(a);

            RunStarts();
            while (fixedTime + FixedStep <= time)
            {
                fixedTime += FixedStep;
                inFixed = true;
                foreach (MonoBehaviour m in Live()) Send(m, "FixedUpdate");
                inFixed = false;
                RunStarts();
            }
            // Only Update is sent here. Unlike Unity, no LateUpdate pass follows it.
            foreach (MonoBehaviour m in Live()) Send(m, "Update");
            StepCoroutines();
            lastKeys.Clear();
            lastKeys.UnionWith(keys);
            keys.Clear();
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            List<Object> doomed;
            lock (pendingDestroy) { doomed = pendingDestroy.ToList(); pendingDestroy.Clear(); }
            foreach (Object o in doomed) DestroyNow(o);
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                OpenScene(name);
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (MonoBehaviour m in behaviours.ToList())
            {
                if (QuitRequested) yield break; // no update runs after OnApplicationQuit
                if (!m.destroyed && m.started && m.enabledValue && m.gameObject.inScene && m.gameObject.activeInHierarchy) yield return m;
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour m in behaviours.ToList())
                if (!m.started && !m.destroyed && m.awoken && m.enabledValue && m.gameObject.activeInHierarchy)
                {
                    m.started = true;
                    Send(m, "Start");
                }
        }

        // ---- objects ----

        internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) => roots.Remove(g);

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject r in roots.ToList())
                foreach (GameObject g in Walk(r)) yield return g;
        }

        static IEnumerable<GameObject> Walk(GameObject g)
        {
            if (g.destroyed) yield break;
            yield return g;
            foreach (Transform c in g.transform.children.ToList())
                foreach (GameObject x in Walk(c.gameObject)) yield return x;
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            if (t.parentValue != null) t.parentValue.children.Remove(t);
            else roots.Remove(t.gameObject);
            t.parentValue = parent;
            if (parent != null) parent.children.Add(t);
            else roots.Add(t.gameObject);
        }

        /// <summary>Detaches an object from the scene: it becomes a prefab (asset) that only Instantiate uses.</summary>
        public static T Prefab<T>(T g) where T : Object
        {
            GameObject go = g as GameObject ?? ((Component)(Object)g).gameObject;
            if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
            go.transform.parentValue = null;
            roots.Remove(go);
            foreach (GameObject x in Walk(go))
            {
                x.inScene = false;
                foreach (Component c in x.components) if (c is MonoBehaviour m) behaviours.Remove(m);
            }
            return g;
        }

        /// <summary>Puts a copied hierarchy into the scene: Awake and OnEnable at once, Start before its first Update.</summary>
        internal static void Awaken(GameObject top)
        {
            if (top.transform.parentValue == null) AddRoot(top);
            else if (!top.transform.parentValue.gameObject.inScene) return;
            foreach (GameObject g in Walk(top).ToList())
            {
                g.inScene = true;
                foreach (Component c in g.components.ToList())
                    if (c is MonoBehaviour m)
                    {
                        if (!behaviours.Contains(m)) behaviours.Add(m);
                        if (!building && !m.awoken && g.activeInHierarchy) Wake(m);
                    }
            }
        }

        static void Wake(MonoBehaviour m)
        {
            m.awoken = true;
            Send(m, "Awake");
            if (m.enabledValue && !m.destroyed && m.gameObject.activeInHierarchy) Send(m, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour m)) return;
            behaviours.Add(m);
            if (!building && c.gameObject.activeInHierarchy) Wake(m);
        }

        internal static void ActivationChanged(GameObject top, bool active)
        {
            if (building) return;
            foreach (GameObject g in Walk(top).ToList())
            {
                if (!g.activeSelfValue && g != top) continue;
                if (!ChainActive(g, top)) continue;
                foreach (Component c in g.components.ToList())
                    if (c is MonoBehaviour m && m.enabledValue && !m.destroyed)
                    {
                        if (active) { if (!m.awoken) Wake(m); else Send(m, "OnEnable"); }
                        else if (m.awoken) Send(m, "OnDisable");
                    }
            }
        }

        static bool ChainActive(GameObject g, GameObject top)
        {
            for (Transform t = g.transform; t != null && t.gameObject != top; t = t.parentValue)
                if (!t.gameObject.activeSelfValue) return false;
            return true;
        }

        internal static void QueueDestroy(Object o) { lock (pendingDestroy) if (!pendingDestroy.Contains(o)) pendingDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            lock (World) DestroyLocked(o);
        }

        static void DestroyLocked(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = Walk(g).ToList();
                bool active = g.activeInHierarchy && g.inScene;
                foreach (GameObject x in all)
                    foreach (Component c in x.components.ToList())
                        if (c is MonoBehaviour m && m.awoken)
                        {
                            if (active && m.enabledValue && x.activeInHierarchy) Send(m, "OnDisable");
                            Send(m, "OnDestroy");
                        }
                Transform t = g.transform;
                if (t.parentValue != null) t.parentValue.children.Remove(t);
                roots.Remove(g);
                foreach (GameObject x in all)
                {
                    x.destroyed = true;
                    foreach (Component c in x.components) { c.destroyed = true; if (c is MonoBehaviour m) behaviours.Remove(m); }
                }
            }
            else if (o is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here, unlike Unity, which
                // refuses to destroy a Transform and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour m && m.awoken)
                {
                    if (m.enabledValue && m.gameObject.activeInHierarchy) Send(m, "OnDisable");
                    Send(m, "OnDestroy");
                    behaviours.Remove(m);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                methods[(type, name)] = found;
                return found;
            }
        }

        /// <summary>Calls a message by name, private ones too; an exception is printed and the loop goes on.</summary>
        public static void Send(MonoBehaviour m, string message, params object[] args)
        {
            MethodInfo method = FindMethod(m.GetType(), message);
            if (method == null) return;
            object[] pass = method.GetParameters().Length == args.Length ? args : Array.Empty<object>();
            Guard(() =>
            {
                object r = method.Invoke(m, pass);
                // Only Start's returned iterator is run as a coroutine. Any other message that
                // returns IEnumerator just builds an iterator that never runs, whereas Unity also
                // runs collision and trigger messages as coroutines.
                if (r is IEnumerator e && message == "Start") StartCoroutine(m, e);
            });
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Print(e.InnerException ?? e); }
            catch (Exception e) { Print(e); }
        }

        static void Print(Exception e) => Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message
            + Environment.NewLine + e.StackTrace?.Split('\n').FirstOrDefault(l => !l.Contains("UnityEngine.")));

        /// <summary>Calls the message on every live behaviour of the open scene.</summary>
        public static void Broadcast(string message)
        {
            foreach (MonoBehaviour m in behaviours.ToList())
                if (!m.destroyed && m.awoken) Send(m, message);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = owner };
            lock (World) Step(c);
            if (!c.done) lock (coroutines) coroutines.Add(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { c.done = true; Print(e is TargetInvocationException t ? t.InnerException : e); return; }
            c.waitFor = c.routine.Current;
            if (c.waitFor is WaitForSeconds w) c.resumeAt = time + w.seconds;
        }

        static void StepCoroutines()
        {
            List<Coroutine> list;
            lock (coroutines) list = coroutines.ToList();
            foreach (Coroutine c in list)
            {
                if (QuitRequested) break;
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                // Any yielded value other than these three, WaitForEndOfFrame and
                // WaitForFixedUpdate included, resumes in the next frame's pass after Update,
                // unlike Unity, which resumes those at the end of the frame and after a fixed
                // step.
                bool ready = c.waitFor switch
                {
                    WaitForSeconds _ => time >= c.resumeAt,
                    WWW www => www.isDone,
                    Coroutine other => other.done,
                    _ => true,
                };
                if (ready) Step(c);
            }
            lock (coroutines) coroutines.RemoveAll(c => c.done);
        }

        // ---- what the start and the tests do ----

        /// <summary>An object by a path from a root of the open scenes (inactive ones too).</summary>
        public static GameObject FindPath(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject r in roots.ToList())
            {
                if (r.destroyed || r.name != parts[0]) continue;
                if (parts.Length == 1) return r;
                Transform t = r.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static IReadOnlyList<GameObject> Roots => roots.Where(r => !r.destroyed).ToList();

        /// <summary>Two bodies meet: trigger messages when either collider is a trigger, else collision messages, on both.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            // No Rigidbody2D is checked here, unlike Unity, which sends contact messages only when
            // one of the pair has a Rigidbody2D.
            Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
            bool trigger = (ca != null && ca.isTrigger) || (cb != null && cb.isTrigger);
            foreach (var (self, other, otherCollider) in new[] { (a, b, cb), (b, a, ca) })
            {
                if (self.destroyed || !self.activeInHierarchy) continue;
                foreach (Component c in self.components.ToList())
                {
                    // Disabled behaviours get no contact message here, unlike Unity, which sends
                    // collision and trigger messages to disabled MonoBehaviours too.
                    if (!(c is MonoBehaviour m) || !m.enabledValue || m.destroyed) continue;
                    if (trigger)
                    {
                        Send(m, "OnTriggerEnter2D", otherCollider);
                        // OnTriggerStay2D is sent once, together with Enter, unlike Unity, which
                        // repeats it every physics step while the colliders overlap. No Exit
                        // message is ever sent.
                        Send(m, "OnTriggerStay2D", otherCollider);
                    }
                    else Send(m, "OnCollisionEnter2D", new Collision2D(other));
                }
            }
        }

        /// <summary>Clears the world: every object, coroutine and key (the tests start each from nothing).</summary>
        public static void Reset()
        {
            foreach (GameObject g in roots.ToList()) { g.kept = false; DestroyNow(g); }
            roots.Clear(); behaviours.Clear();
            lock (coroutines) coroutines.Clear();
            lock (pendingDestroy) pendingDestroy.Clear();
            lock (posted) posted.Clear();
            keys.Clear();
            lastKeys.Clear();
            pendingScene = null;
            QuitRequested = false;
        }
    }
}
