// Stand-in for Unity's player loop (stand-in only API: EngineLoop, Prefabs) and UnityEngine.Time.
// One EngineLoop.Frame: Time advances; input edges; Start for behaviours not yet started; Update;
// coroutines and Invokes due; LateUpdate; trigger enter/exit; WaitForEndOfFrame coroutines; destroy queue;
// a pending scene load. Lifecycle messages are found by reflection (private/inherited too) and called
// with exceptions logged (Debug.LogException) and kept in EngineLoop.Errors, as Unity logs and goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// realtimeSinceStartup here is the sum of the deltas passed to Frame, not wall-clock time
        /// as in Unity, so it stands still between frames and follows whatever deltaTime the caller
        /// supplies.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; timeScale = 1f; frameCount = 0; }
    }

    /// <summary>Stand-in only: while a Building() scope is open, new GameObjects are prefab assets (no lifecycle, no scene).</summary>
    public static class Prefabs
    {
        internal static int s_Building;
        sealed class Scope : IDisposable { bool done; public void Dispose() { if (!done) { done = true; s_Building--; } } }
        public static IDisposable Building() { s_Building++; return new Scope(); }
    }

    /// <summary>Stand-in only: drives the engine (the host and tests call it).</summary>
    public static class EngineLoop
    {
        const int PhaseNone = 0, PhaseUpdate = 1, PhaseEndOfFrame = 2;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Component> s_Pending = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int s_Defer, s_Phase;

        /// <summary>Exceptions thrown by game code called from the engine (logged, as Unity does); cleared by Reset.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static event Action OnReset;

        class Invocation { public MonoBehaviour Owner; public string Method; public float Due, Rate; }

        /// <summary>List.Remove by reference (Unity's == makes destroyed objects equal to each other).</summary>
        internal static void RemoveRef<T>(List<T> list, T item) where T : class { int i = list.FindIndex(x => ReferenceEquals(x, item)); if (i >= 0) list.RemoveAt(i); }

        // ---------- registry ----------
        internal static void Register(GameObject go) { if (!go.m_Asset) s_Objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive) =>
            s_Objects.Where(g => !g.m_Destroyed && (includeInactive || g.activeInHierarchy)).ToArray();
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive) =>
            LiveObjects(includeInactive).SelectMany(g => g.m_Components).Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).Cast<Object>();
        internal static IEnumerable<GameObject> Roots(int scene) =>
            s_Objects.Where(g => !g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_Scene == scene).ToArray();

        /// <summary>A component just added to its object (AddComponent or Instantiate).</summary>
        internal static void AddComponent(Component c)
        {
            if (c is MonoBehaviour b) AddBehaviour(b); else UpdateState(c);
        }

        static void AddBehaviour(MonoBehaviour b)
        {
            if (b.m_GameObject.m_Asset) return;
            var attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(b.GetType(), typeof(DefaultExecutionOrder), true);
            b.m_Order = attr?.order ?? 0;
            int i = s_Behaviours.Count;
            while (i > 0 && s_Behaviours[i - 1].m_Order > b.m_Order) i--;
            s_Behaviours.Insert(i, b);
            UpdateState(b);
        }

        // ---------- lifecycle ----------
        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's activity and enabled flag.</summary>
        internal static void UpdateState(Component c)
        {
            var go = c.m_GameObject;
            if (go == null || go.m_Asset || c.m_Destroyed) return;
            if (s_Defer > 0) { if (!c.m_Pending) { c.m_Pending = true; s_Pending.Add(c); } return; }
            bool active = go.activeInHierarchy;
            if (!(c is MonoBehaviour b))
            {
                if (active != c.m_ActiveSeen) { c.m_ActiveSeen = active; c.EngineActiveChanged(active); }
                return;
            }
            if (b.m_Disposed) return;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
                if (b.m_Destroyed || b.m_Disposed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && b.m_Enabled && b.m_Awoken;
            if (want == b.m_EnabledNow) return;
            b.m_EnabledNow = want;
            if (want) Call(b, "OnEnable");
            else
            {
                if (!active) StopCoroutines(c => c.m_Owner == b);
                Call(b, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.m_Asset) return;
            foreach (var c in go.m_Components.ToArray()) UpdateState(c);
            foreach (var child in go.m_Transform.m_Children.ToArray()) RefreshTree(child.m_GameObject);
        }

        /// <summary>Lifecycle of objects made inside is held back until the outermost EndDefer.</summary>
        internal static void BeginDefer() => s_Defer++;
        internal static void EndDefer(bool byExecutionOrder)
        {
            if (--s_Defer > 0) return;
            while (s_Pending.Count > 0)
            {
                var list = s_Pending.ToList();
                s_Pending.Clear();
                foreach (var b in list) b.m_Pending = false;
                if (byExecutionOrder) list = list.OrderBy(b => (b as MonoBehaviour)?.m_Order ?? 0).ToList();
                foreach (var b in list) UpdateState(b);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            s_Methods[key] = m;
            return m;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException ?? e); }
            catch (Exception e) { Fail(e); }
            return null;
        }
        static void Fail(Exception e) { Errors.Add(e); Debug.LogException(e); }

        internal static object Call(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            return m == null ? null : Invoke(target, m, args.Length == 0 ? null : args);
        }

        // ---------- destroy ----------
        internal static void QueueDestroy(Object obj, float t) => s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.NegativeInfinity));

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                DisposeComponent(c);
                RemoveRef(c.m_GameObject.m_Components, c);
                c.m_Destroyed = true;
            }
            else
            {
                if (obj is ScriptableObject) { Call(obj, "OnDisable"); Call(obj, "OnDestroy"); }
                obj.m_Destroyed = true;
            }
        }

        static void DisposeComponent(Component c)
        {
            if (!(c is MonoBehaviour b) || b.m_Disposed) return;
            b.m_Disposed = true;
            StopCoroutines(x => x.m_Owner == b);
            s_Invokes.RemoveAll(x => x.Owner == b);
            if (b.m_EnabledNow) { b.m_EnabledNow = false; Call(b, "OnDisable"); }
            if (b.m_Awoken) Call(b, "OnDestroy");
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = go.SelfAndDescendants(true).ToList();
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour b && b.m_EnabledNow && !b.m_Disposed) { b.m_EnabledNow = false; StopCoroutines(x => x.m_Owner == b); Call(b, "OnDisable"); }
            foreach (var g in all) foreach (var c in g.m_Components.ToArray()) DisposeComponent(c);
            foreach (var g in all) { foreach (var c in g.m_Components) c.m_Destroyed = true; g.m_Destroyed = true; }
            if (go.m_Transform.m_Parent != null) RemoveRef(go.m_Transform.m_Parent.m_Children, go.m_Transform);
        }

        static void ProcessDestroyQueue()
        {
            var due = s_DestroyQueue.Where(p => p.Value <= Time.time).ToList();
            s_DestroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) DestroyNow(p.Key);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || owner.m_Disposed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Method = method };
            c.m_Stack.Add(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (var c in s_Coroutines) if (!c.m_Done && match(c)) c.m_Done = true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                var top = c.m_Stack[c.m_Stack.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Fail(e); c.m_Done = true; return; }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.RemoveAt(c.m_Stack.Count - 1);
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Add(nested); continue; }
                c.m_Wait = y;
                c.m_YieldFrame = Time.frameCount;
                c.m_YieldPhase = s_Phase;
                if (y is WaitForSeconds ws) c.m_ResumeAt = Time.time + ws.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, int phase)
        {
            if (c.m_Wait is WaitForEndOfFrame) return phase == PhaseEndOfFrame && (c.m_YieldFrame < Time.frameCount || c.m_YieldPhase < PhaseEndOfFrame);
            if (phase != PhaseUpdate) return false;
            switch (c.m_Wait)
            {
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                case WaitForSeconds _: return c.m_YieldFrame < Time.frameCount && Time.time >= c.m_ResumeAt;
                default: return c.m_YieldFrame < Time.frameCount;
            }
        }

        static void RunCoroutines(int phase)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner == null || c.m_Owner.m_Disposed) { c.m_Done = true; continue; }
                if (Ready(c, phase)) Advance(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---------- invoke ----------
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            s_Invokes.Add(new Invocation { Owner = owner, Method = method, Due = Time.time + time, Rate = rate });
        internal static void CancelInvoke(MonoBehaviour owner, string method) => s_Invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.Owner == null || i.Owner.m_Disposed) { s_Invokes.Remove(i); continue; }
                if (Time.time < i.Due || !s_Invokes.Contains(i)) continue;
                if (i.Rate > 0f) i.Due += i.Rate; else if (i.Rate == 0f) i.Due = Time.time + 1e-6f; else s_Invokes.Remove(i);
                var m = FindMethod(i.Owner.GetType(), i.Method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
                else Invoke(i.Owner, m, null);
            }
        }

        // ---------- the frame ----------
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            // Time.deltaTime is not capped by a maximumDeltaTime here, unlike Unity, so a large
            // delta passed to Frame reaches game code in full (scaled by timeScale).
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            s_Phase = PhaseUpdate;
            try
            {
                for (int pass = 0; pass < 10; pass++)
                {
                    bool any = false;
                    foreach (var b in s_Behaviours.ToArray())
                    {
                        if (b.m_Started || !b.m_EnabledNow || b.m_Disposed) continue;
                        b.m_Started = any = true;
                        if (Call(b, "Start") is IEnumerator e && b.m_EnabledNow) StartCoroutine(b, e, "Start");
                    }
                    if (!any) break;
                }
                // No FixedUpdate step runs in this frame, unlike Unity's player loop, which calls
                // FixedUpdate on its fixed timestep before Update.
                foreach (var b in s_Behaviours.ToArray()) if (b.m_Started && b.m_EnabledNow && !b.m_Disposed) Call(b, "Update");
                RunInvokes();
                RunCoroutines(PhaseUpdate);
                foreach (var b in s_Behaviours.ToArray()) if (b.m_Started && b.m_EnabledNow && !b.m_Disposed) Call(b, "LateUpdate");
                Physics.RunTriggers();
                s_Phase = PhaseEndOfFrame;
                RunCoroutines(PhaseEndOfFrame);
                ProcessDestroyQueue();
                SceneManagement.SceneManager.DoPendingLoad();
            }
            finally { s_Phase = PhaseNone; }
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void Run(float seconds, float deltaTime = 1f / 60f) { for (float t = 0f; t < seconds - 1e-5f; t += deltaTime) Frame(deltaTime); }
        public static bool RunUntil(Func<bool> done, float maxSeconds = 30f)
        {
            for (float t = 0f; t <= maxSeconds; t += 1f / 60f)
            {
                if (done()) return true;
                Frame();
            }
            return done();
        }

        /// <summary>Behaviours on active objects (the ones Unity sends application messages to).</summary>
        static MonoBehaviour[] Listening() => s_Behaviours.Where(b => !b.m_Disposed && b.m_Awoken && b.m_GameObject.activeInHierarchy).ToArray();

        public static void Pause(bool paused)
        {
            foreach (var b in Listening()) Call(b, "OnApplicationPause", paused);
            foreach (var b in Listening()) Call(b, "OnApplicationFocus", !paused);
        }

        public static void Quit()
        {
            foreach (var b in Listening()) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            s_Defer = 0;
            foreach (var go in s_Objects.ToArray()) if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear(); s_Behaviours.Clear(); s_Pending.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
            Prefabs.s_Building = 0;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            PlayerPrefs.ResetMemory();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            Physics.Reset();
            Errors.Clear();
            OnReset?.Invoke();
        }
    }
}
