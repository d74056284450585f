// Stand-in for Unity's player loop: objects, messages by reflection, the frame loop, coroutines, Invoke, Destroy, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const float FrameTime = 1f / 60f;

        internal static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<Component> _components = new List<Component>();
        private static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> _invokes = new List<InvokeCall>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();

        // All live GameObjects of the world (prefab templates loaded by Resources are not in it).
        public static List<GameObject> Objects => _objects;

        /// <summary>
        /// Every call stands for one frame of exactly 1/60 s, so during a frame deltaTime is always
        /// FrameTime times timeScale; FixedUpdate and the 2D physics step run once per frame with
        /// that same delta and not at all while timeScale is 0, whereas Unity runs FixedUpdate on
        /// its own fixed timestep, zero or more times per frame, and reports fixedDeltaTime inside
        /// it.
        /// </summary>
        internal static void Frame()
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += FrameTime;
            float dt = FrameTime * Time.timeScale;
            Time.time += dt;

            RunStarts();
            if (dt > 0)
            {
                Time.deltaTime = dt;
                SendAll(m => m.FixedUpdate);
                Physics2D.Step(dt);
                RunStarts();
            }
            Time.deltaTime = dt;
            SendAll(m => m.Update);
            RunCoroutines(false);
            RunInvokes();
            foreach (var c in _components.ToArray())
                if (c is Animator a && a._onEnabled) a.Advance(dt);
            SendAll(m => m.LateUpdate);
            ProcessDestroys();
            RunCoroutines(true);
            ProcessDestroys();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Reset()
        {
            for (int pass = 0; pass < 3 && _objects.Count > 0; pass++)
            {
                foreach (var go in _objects.ToArray())
                    if (go._transform._parent == null) DestroyNow(go);
            }
            foreach (var go in _objects) go._destroyed = true;
            foreach (var c in _components) c._destroyed = true;
            _objects.Clear();
            _components.Clear();
            _pendingStart.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _pendingDestroy.Clear();
            Time.ResetClock();
            Physics2D.ResetState();
            EventSystems.EventDispatcher.ResetState();
            Resources.Clear();
            Application.OpenedURLs.Clear();
            Analytics.Analytics.Events.Clear();
        }

        // ---- registration and activation ----

        internal static void Register(GameObject root)
        {
            AddTree(root);
            Sync(root);
        }

        private static void AddTree(GameObject go)
        {
            go._inWorld = true;
            _objects.Add(go);
            foreach (var c in go._components) RegisterComponent(c);
            foreach (var child in go._transform._children) AddTree(child.gameObject);
        }

        internal static void RegisterComponent(Component c)
        {
            _components.Add(c);
            if (c is MonoBehaviour mb) _pendingStart.Add(mb);
        }

        internal static void Unregister(Component c)
        {
            _components.Remove(c);
        }

        // Brings the messages of an object and its children in line with its active state:
        // Awake once when it first becomes active, OnEnable/OnDisable as enabled behaviours go on or off.
        internal static void Sync(GameObject go)
        {
            if (!go._inWorld || go._destroying) return;
            foreach (var c in go._components.ToArray()) SyncComponent(c);
            if (!go.activeInHierarchy) StopCoroutines(co => co._owner._gameObject == go);
            foreach (var child in go._transform._children.ToArray()) Sync(child.gameObject);
        }

        internal static void SyncComponent(Component c)
        {
            var go = c._gameObject;
            if (!go._inWorld || c._destroying || go._destroying) return;
            bool active = go.activeInHierarchy;
            if (active && !c._awoken)
            {
                c._awoken = true;
                Send(c, Messages.Of(c).Awake);
                if (c._destroying || !go.activeInHierarchy) return;
            }
            if (c is Behaviour b)
            {
                bool on = b._enabled && go.activeInHierarchy;
                if (on && !b._onEnabled)
                {
                    b._onEnabled = true;
                    b.OnEngineEnable();
                    Send(b, Messages.Of(b).OnEnable);
                }
                else if (!on && b._onEnabled)
                {
                    b._onEnabled = false;
                    b.OnEngineDisable();
                    Send(b, Messages.Of(b).OnDisable);
                }
            }
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (var go in _objects.ToArray())
                    if (!go._destroyed && go.activeInHierarchy) yield return go;
                yield break;
            }
            foreach (var c in _components.ToArray())
                if (!c._destroyed && type.IsInstanceOfType(c) && c._gameObject.activeInHierarchy) yield return c;
        }

        // ---- messages ----

        internal sealed class Messages
        {
            private static readonly Dictionary<Type, Messages> _cache = new Dictionary<Type, Messages>();
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnTriggerEnter2D, OnTriggerExit2D;

            public static Messages Of(Component c)
            {
                var t = c.GetType();
                if (!_cache.TryGetValue(t, out var m))
                {
                    m = new Messages();
                    if (c is MonoBehaviour)
                    {
                        m.Awake = Find(t, "Awake", 0);
                        m.OnEnable = Find(t, "OnEnable", 0);
                        m.Start = Find(t, "Start", 0);
                        m.Update = Find(t, "Update", 0);
                        m.FixedUpdate = Find(t, "FixedUpdate", 0);
                        m.LateUpdate = Find(t, "LateUpdate", 0);
                        m.OnDisable = Find(t, "OnDisable", 0);
                        m.OnDestroy = Find(t, "OnDestroy", 0);
                        m.OnTriggerEnter2D = Find(t, "OnTriggerEnter2D", 1);
                        m.OnTriggerExit2D = Find(t, "OnTriggerExit2D", 1);
                    }
                    _cache[t] = m;
                }
                return m;
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo[]> _byName = new Dictionary<(Type, string), MethodInfo[]>();

        // Most derived declaration first, any visibility, as Unity finds its messages.
        internal static MethodInfo Find(Type t, string name, int paramCount)
        {
            foreach (var m in Candidates(t, name))
                if (m.GetParameters().Length == paramCount) return m;
            return null;
        }

        private static MethodInfo[] Candidates(Type t, string name)
        {
            if (_byName.TryGetValue((t, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var type = t; type != null && type != typeof(Component); type = type.BaseType)
            {
                foreach (var m in type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
            }
            return _byName[(t, name)] = list.ToArray();
        }

        internal static void Send(Component c, MethodInfo m, object arg = null)
        {
            if (m == null) return;
            Call(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        private static void Call(Component c, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(c, args);
                // Any method called here that returns an IEnumerator, Awake and Update included,
                // becomes a coroutine if its object is active; Unity allows that for Start but
                // reports an Awake or Update coroutine as a script error.
                if (result is IEnumerator routine && c is MonoBehaviour mb && mb._gameObject.activeInHierarchy && !mb._destroyed)
                    StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        // SendMessage and Invoke: a method of that name taking the value (or nothing).
        internal static bool CallByName(Component c, string name, object value)
        {
            MethodInfo zero = null;
            foreach (var m in Candidates(c.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    Call(c, m, new[] { value });
                    return true;
                }
                if (ps.Length == 0 && zero == null) zero = m;
            }
            if (zero == null) return false;
            Call(c, zero, null);
            return true;
        }

        private static void SendAll(Func<Messages, MethodInfo> select)
        {
            foreach (var c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && mb._onEnabled && mb._startCalled && !mb._destroying)
                    Send(mb, select(Messages.Of(mb)));
            }
        }

        private static void RunStarts()
        {
            if (_pendingStart.Count == 0) return;
            foreach (var mb in _pendingStart.ToArray())
            {
                if (mb._destroyed) { _pendingStart.Remove(mb); continue; }
                if (!mb._onEnabled || mb._startCalled) continue;
                _pendingStart.Remove(mb);
                mb._startCalled = true;
                Send(mb, Messages.Of(mb).Start);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (var co in _coroutines)
                if (match(co)) co._done = true;
        }

        private static void Step(Coroutine co)
        {
            while (!co._done)
            {
                var top = co._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co._done = true;
                    return;
                }
                if (co._done) return;
                if (!more)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) co._done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co._stack.Push(nested);
                    continue;
                }
                co._wait = y;
                co._waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co._waitUntil = Time.time + w._seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co._wait)
            {
                case WaitForEndOfFrame _:
                    return false;
                case WaitForSeconds _:
                    return Time.frameCount > co._waitFrame && Time.time >= co._waitUntil;
                case CustomYieldInstruction custom:
                    return Time.frameCount > co._waitFrame && !custom.keepWaiting;
                case Coroutine other:
                    return other._done;
                default:
                    return Time.frameCount > co._waitFrame;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co._done) continue;
                if (co._owner._destroyed || !co._owner._gameObject.activeInHierarchy) { co._done = true; continue; }
                bool ready = endOfFrame ? co._wait is WaitForEndOfFrame : Ready(co);
                if (ready) Step(co);
            }
            _coroutines.RemoveAll(co => co._done);
        }

        // ---- Invoke ----

        private sealed class InvokeCall
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            _invokes.Add(new InvokeCall { Target = target, Method = method, Time = Time.time + delay });
        }

        private static void RunInvokes()
        {
            foreach (var call in _invokes.ToArray())
            {
                if (call.Target._destroyed) { _invokes.Remove(call); continue; }
                if (Time.time < call.Time) continue;
                _invokes.Remove(call);
                var m = Find(call.Target.GetType(), call.Method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + call.Target.GetType().Name + "." + call.Method + " couldn't be called.");
                else Send(call.Target, m);
            }
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            var go = obj as GameObject ?? (obj as Component)?._gameObject;
            if (go != null && !go._inWorld)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            _pendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            var list = _pendingDestroy.ToArray();
            _pendingDestroy.Clear();
            foreach (var obj in list) DestroyNow(obj);
            _coroutines.RemoveAll(co => co._done);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj) || obj._destroying) return;
            if (obj is GameObject go)
            {
                if (!go._inWorld) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
                MarkDestroying(go);
                DisableTree(go);
                DestroyTree(go);
                go._transform.SetParentRaw(null);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                c._destroying = true;
                if (c is Behaviour b && b._onEnabled)
                {
                    b._onEnabled = false;
                    b.OnEngineDisable();
                    Send(b, Messages.Of(b).OnDisable);
                }
                if (c._awoken) Send(c, Messages.Of(c).OnDestroy);
                c._gameObject._components.Remove(c);
                Forget(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void MarkDestroying(GameObject go)
        {
            go._destroying = true;
            foreach (var c in go._components) c._destroying = true;
            foreach (var child in go._transform._children) MarkDestroying(child.gameObject);
        }

        private static void DisableTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is Behaviour b && b._onEnabled)
                {
                    b._onEnabled = false;
                    b.OnEngineDisable();
                    Send(b, Messages.Of(b).OnDisable);
                }
            }
            foreach (var child in go._transform._children.ToArray()) DisableTree(child.gameObject);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c._awoken) Send(c, Messages.Of(c).OnDestroy);
                Forget(c);
            }
            foreach (var child in go._transform._children.ToArray()) DestroyTree(child.gameObject);
            go._destroyed = true;
            _objects.Remove(go);
        }

        private static void Forget(Component c)
        {
            c._destroyed = true;
            _components.Remove(c);
            StopCoroutines(co => co._owner == c);
            _invokes.RemoveAll(i => i.Target == c);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// time, realtimeSinceStartup and frameCount can be read only inside this assembly, while
        /// Unity's Time makes all three public; realtimeSinceStartup also moves by a fixed 1/60 s
        /// per Frame instead of following the wall clock.
        /// </summary>
        internal static float time { get; set; }
        internal static float realtimeSinceStartup { get; set; }
        internal static int frameCount { get; set; }

        private static float _timeScale = 1;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0, value); }
        }

        internal static void ResetClock()
        {
            deltaTime = 0;
            time = 0;
            realtimeSinceStartup = 0;
            frameCount = 0;
            _timeScale = 1;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    // Waits while keepWaiting is true (WWW derives from it).
    public abstract class CustomYieldInstruction
    {
        /// <summary>
        /// keepWaiting is internal here, so only types in this assembly can derive from this class,
        /// while Unity's is public and the class itself implements IEnumerator.
        /// </summary>
        internal abstract bool keepWaiting { get; }
    }

    /// <summary>
    /// Yielding one resumes the coroutine on the next frame, like null, because Ready has no case
    /// for it; Unity holds the coroutine until the operation is done.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _waitFrame;
        internal float _waitUntil;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }
    }
}
