// Stand-in for the game engine (UnityEngine): the frame loop (Engine), Time and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object o, float t)> doomed = new List<(Object o, float t)>();
        static List<Action> posted = new List<Action>();
        static SceneData pendingScene;
        static bool inFrame;
        internal static int hold;
        public static bool QuitRequested { get; internal set; }

        static partial void ServicesFrameEnd();
        static partial void ServicesReset();

        public static void Frame(float deltaTime = 0.02f)
        {
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                var acts = posted;
                posted = new List<Action>();
                foreach (var a in acts)
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
                Component[] todo;
                for (int n = 0; n < 100 && (todo = Comps().Where(c => c.on && !c.started && !Doomed(c)).ToArray()).Length > 0; n++)
                    foreach (var c in todo.Where(c => c.on && !c.started))
                    {
                        c.started = true;
                        if (Call(c, "Start") is IEnumerator r && c is MonoBehaviour mb) StartCoroutine(mb, r);
                    }
                // FixedUpdate runs exactly once per frame whatever the deltaTime; Unity runs it
                // zero or more times per frame to keep a fixed timestep.
                Message("FixedUpdate");
                Message("Update");
                Resume(false);
                Message("LateUpdate");
                Resume(true);
                for (int n = 0; n < 100; n++)
                {
                    float now = Time.time + 1e-4f;
                    var due = doomed.FindAll(p => p.t <= now);
                    if (due.Count == 0) break;
                    doomed.RemoveAll(p => p.t <= now);
                    foreach (var p in due) DestroyNow(p.o);
                }
                for (int n = 0; n < 10 && pendingScene != null; n++)
                {
                    var s = pendingScene;
                    pendingScene = null;
                    LoadNow(s);
                }
                ServicesFrameEnd();
            }
            finally { inFrame = false; }
        }

        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (int i = (int)Math.Ceiling(seconds / deltaTime - 1e-3); i > 0; i--) Frame(deltaTime);
        }

        public static void Reset()
        {
            for (int n = 0; n < 10 && objects.Count > 0; n++)
                foreach (var g in objects.Where(g => g.transform.parentT == null).ToArray()) DestroyNow(g);
            objects.Clear(); routines.Clear(); doomed.Clear(); posted.Clear();
            pendingScene = null; inFrame = false; hold = 0; QuitRequested = false;
            SceneManager.Clear();
            Time.Reset();
            ServicesReset();
        }

        // The engine's quit: every live object, kept-alive ones included, gets OnDisable and OnDestroy.
        public static void Quit()
        {
            // No OnApplicationQuit message is sent before OnDisable and OnDestroy, unlike Unity's
            // quit, which sends it first.
            foreach (var g in Roots()) DestroyNow(g);
        }

        internal static void Post(Action a) => posted.Add(a);

        public static List<GameObject> Roots() => InScene(true).Concat(InScene(false)).Where(g => g.transform.parentT == null).ToList();
        internal static GameObject[] Live() => InScene(false).Concat(InScene(true)).ToArray();
        static IEnumerable<GameObject> InScene(bool ddol) => objects.Where(g => !g.IsAsset && (g.transform.root.go.sceneData == SceneManager.ddol) == ddol);
        static Component[] Comps() => objects.ToArray().SelectMany(g => g.comps.ToArray()).ToArray();

        static void Message(string name)
        {
            foreach (var c in Comps().Where(c => c.on && c.started).ToArray())
                if (c.on && !c.destroyed) Call(c, name);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            return methods[(type, name, args)] = m;
        }

        static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        internal static object Call(Component c, string name)
        {
            var m = Method(c.GetType(), name, 0);
            return m == null ? null : Invoke(c, m, null);
        }

        internal static bool Send(Component c, string name, object arg)
        {
            var m1 = Method(c.GetType(), name, 1);
            var p = m1?.GetParameters()[0].ParameterType;
            var m0 = Method(c.GetType(), name, 0);
            if (p != null && (arg == null ? !p.IsValueType && m0 == null : p.IsInstanceOfType(arg))) Invoke(c, m1, new[] { arg });
            else if (m0 != null) Invoke(c, m0, null);
            else return false;
            return true;
        }

        static bool Doomed(Component c)
        {
            for (var t = c.go.transform; t != null; t = t.parentT) if (t.go.doomed) return true;
            return c.doomed;
        }

        internal static void Sync(Component c)
        {
            if (hold > 0 || c.go == null || c.destroyed) return;
            bool active = c.go.activeInHierarchy;
            if (!active) StopRoutines(c, co => true);
            else if (!c.awoken)
            {
                if (Doomed(c)) return;
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed) return;
                active = c.go.activeInHierarchy;
            }
            bool want = active && (!(c is Behaviour b) || b.m_Enabled);
            if (want && !c.on && c.awoken && !Doomed(c)) { c.on = true; Call(c, "OnEnable"); }
            else if (!want && c.on) { c.on = false; Call(c, "OnDisable"); }
        }

        internal static void SyncTree(GameObject g)
        {
            if (hold == 0) foreach (var c in g.Tree().SelectMany(x => x.comps).ToArray()) Sync(c);
        }

        internal static void Destroy(Object o, float t)
        {
            if (o == null) return;
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (t <= 0f && o is GameObject g) g.doomed = true;
            if (t <= 0f && o is Component c) c.doomed = true;
            doomed.Add((o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null || o is Transform) return;
            var tree = o is GameObject g ? g.Tree().ToArray() : new GameObject[0];
            var cs = o is Component oc ? new[] { oc } : tree.SelectMany(x => x.comps).ToArray();
            foreach (var x in tree) x.doomed = true;
            foreach (var c in cs)
            {
                c.doomed = true;
                if (c.on) { c.on = false; Call(c, "OnDisable"); }
            }
            foreach (var c in cs) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
            foreach (var c in cs) { c.destroyed = true; StopRoutines(c, co => true); }
            foreach (var x in tree) { x.destroyed = true; objects.Remove(x); }
            if (tree.Length > 0) tree[0].transform.parentT?.children.Remove(tree[0].transform);
            if (o is Component oc2) oc2.go?.comps.Remove(oc2);
            o.destroyed = true;
        }

        internal static void LoadScene(SceneData s)
        {
            // Outside a frame the scene loads at once, and inside one it loads at that frame's
            // end; Unity's LoadScene finishes loading only in the next frame.
            if (inFrame || hold > 0) pendingScene = s;
            else LoadNow(s);
        }

        static void LoadNow(SceneData s)
        {
            foreach (var g in objects.Where(g => g.transform.parentT == null && !g.IsAsset && g.sceneData != SceneManager.ddol).ToArray()) DestroyNow(g);
            SceneManager.active.loaded = false;
            SceneManager.active = s;
            s.loaded = true;
            hold++;
            try { s.build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { hold--; }
            if (hold == 0) foreach (var c in Comps()) Sync(c);
            Console.WriteLine("[scene] loaded " + s.name + " (" + s.index + ")");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopRoutines(Component owner, Func<Coroutine, bool> which)
        {
            foreach (var co in routines.Where(x => ReferenceEquals(x.owner, owner) && which(x)).ToArray()) Finish(co);
        }

        static void Finish(Coroutine co) { co.done = true; routines.Remove(co); }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                }
                else if (top.Current is IEnumerator e) co.stack.Push(e);
                else
                {
                    co.wait = top.Current;
                    co.frame = Time.frameCount;
                    if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
                    return;
                }
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.frame >= Time.frameCount) return false;
            if (co.wait is WaitForSeconds) return Time.time + 1e-4f >= co.until;
            if (co.wait is AsyncOperation op) return op.isDone;
            return !(co.wait is Coroutine c) || c.done;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
                if (co.done) continue;
                else if (co.owner.destroyed || !co.owner.go.activeInHierarchy) Finish(co);
                else if (Ready(co, endOfFrame)) Step(co);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        static double now;
        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = frameCount = 0;
            now = 0;
        }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // deltaTime always equals the unscaled step because there is no timeScale; in Unity,
            // deltaTime is scaled by Time.timeScale.
            deltaTime = dt;
            time = (float)(now += deltaTime);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
