// Stand-in for the Unity engine's player loop (plain, no rendering/physics): the host drives frames, lifecycle messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop the host calls. <see cref="Tick"/> runs one frame: queued actions, Start, FixedUpdate steps,
    /// Update, coroutines and Invokes, LateUpdate, camera renders (OnPostRender), end-of-frame coroutines, then the
    /// pending Destroy calls and scene load. Exceptions thrown by game code are logged and kept in <see cref="Errors"/>,
    /// as the engine logs and goes on (set <see cref="RethrowExceptions"/> to let them through).
    /// </summary>
    public static partial class EngineLoop
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<(Object Target, float Time)> _pendingDestroys = new List<(Object, float)>();
        private static readonly Queue<Action> _posted = new Queue<Action>();
        private static readonly List<MonoBehaviour> _dirty = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static int _buildDepth;
        private static Action _pendingSceneLoad;

        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool RethrowExceptions { get; set; }
        public static bool InFrame { get; private set; }

        internal static IEnumerable<GameObject> SceneObjects => _objects.Where(o => !o._destroyed && !o.IsAsset).ToList();

        public static void Tick(float deltaTime)
        {
            InFrame = true;
            try
            {
                RunPending();
                Time.Advance(deltaTime);
                RunStarts();
                Time._fixedAccumulator += Time.deltaTime;
                while (Time._fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
                {
                    Time._fixedAccumulator -= Time.fixedDeltaTime;
                    Time.inFixedTimeStep = true;
                    Time.fixedTime += Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                    Resume(Coroutine.Phase.Fixed);
                    Time.inFixedTimeStep = false;
                }
                Broadcast("Update");
                Resume(Coroutine.Phase.Normal);
                RunInvokes();
                Broadcast("LateUpdate");
                foreach (var camera in SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Camera>()).Where(c => c.enabled))
                {
                    camera.Render();
                }
                Resume(Coroutine.Phase.EndOfFrame);
                RunPending();
            }
            finally
            {
                Time.inFixedTimeStep = false;
                Input.EndFrame();
                InFrame = false;
            }
        }

        /// <summary>Runs the given number of frames of the given length.</summary>
        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (var i = 0; i < frames; i++) Tick(deltaTime);
        }

        /// <summary>Sends OnApplicationPause(paused) to the enabled behaviours of active objects.</summary>
        public static void RaisePause(bool paused)
        {
            foreach (var b in _behaviours.ToArray().Where(b => b._enabledState)) Send(b, "OnApplicationPause", typeof(bool), paused);
        }

        /// <summary>Runs the action on the next frame, before anything else (as the engine's callbacks from its services arrive).</summary>
        public static void Post(Action action) => _posted.Enqueue(action);

        /// <summary>
        /// Runs the builder with lifecycle messages held back, then sends Awake and OnEnable to what it created or
        /// changed, in creation order: as a scene file's objects exist with their fields set before their Awake.
        /// </summary>
        public static void Build(Action builder)
        {
            _buildDepth++;
            try
            {
                builder();
            }
            finally
            {
                if (--_buildDepth == 0)
                {
                    var dirty = _dirty.Distinct().OrderBy(b => b._id).ToList();
                    _dirty.Clear();
                    dirty.ForEach(Refresh);
                }
            }
        }

        /// <summary>A prefab: an object outside the scenes (no messages, not found by Find) to be cloned by Instantiate; build adds its children and components.</summary>
        public static GameObject NewPrefab(string name, Action<GameObject> build = null)
        {
            var go = new GameObject(name, typeof(RectTransform)) { _isAsset = true };
            Build(() => build?.Invoke(go));
            return go;
        }

        /// <summary>Destroys every object, stops everything and clears the engine's state (time, input, scenes, prefs cache, store, logs).</summary>
        public static void Reset()
        {
            foreach (var go in _objects.Where(o => o.transform.parent == null).ToList())
            {
                try { DestroyNow(go); } catch (Exception) { }
            }
            _objects.Clear(); _behaviours.Clear(); _coroutines.Clear(); _invokes.Clear(); _pendingDestroys.Clear();
            _posted.Clear(); _dirty.Clear(); Errors.Clear();
            _buildDepth = 0;
            _pendingSceneLoad = null;
            Time.ResetState(); Input.ResetState(); Screen.ResetState(); SceneManager.ResetState(); Resources.ResetState();
            PlayerPrefs.ResetState(); Application.ResetState(); Debug.ResetState(); QualitySettings.ResetState();
            Purchasing.FakeStore.ResetState(); GameAnalyticsSDK.GameAnalytics.ResetState(); EventSystems.EventSystem.current = null;
        }

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static void RequestSceneLoad(Action load) => _pendingSceneLoad = load;

        private static void RunPending()
        {
            for (var n = _posted.Count; n > 0; n--) Guard(_posted.Dequeue());
            foreach (var d in _pendingDestroys.Where(d => d.Time <= Time.time).ToList())
            {
                _pendingDestroys.Remove(d);
                DestroyNow(d.Target);
            }
            if (_pendingSceneLoad != null)
            {
                var load = _pendingSceneLoad;
                _pendingSceneLoad = null;
                foreach (var go in _objects.Where(o => o.transform.parent == null && !o._isAsset && !o._dontDestroyOnLoad && !o._destroyed).ToList())
                {
                    DestroyNow(go);
                }
                Build(load);
            }
        }

        #region Components and lifecycle

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(go.transform)) return go.transform;
                var t = (Transform)Activator.CreateInstance(type, true);
                t._gameObject = go;
                go.transform.MoveHierarchyTo(t);
                go._components[0] = t;
                go.transform = t;
                return t;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { r.m_Type0, r.m_Type1, r.m_Type2 }.Where(t => t != null && go.GetComponent(t) == null)) AddComponent(go, required);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            return c;
        }

        private static void Attach(GameObject go, Component c)
        {
            c._gameObject = go;
            go._components.Add(c);
            if (c is MonoBehaviour m)
            {
                _behaviours.Add(m);
                Refresh(m);
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) Refresh(b);
        }

        /// <summary>Sends Awake, OnEnable or OnDisable as the behaviour's object activity and enabled flag require.</summary>
        internal static void Refresh(MonoBehaviour b)
        {
            if (_buildDepth > 0) { _dirty.Add(b); return; }
            var go = b._gameObject;
            if (b._destroyed || go == null) return;
            if (!go.activeInHierarchy) StopAllCoroutines(b);
            if (go.activeInHierarchy && !b._awoken)
            {
                b._awoken = true;
                Send(b, "Awake");
            }
            var wanted = !b._destroyed && b.enabled && go.activeInHierarchy && b._awoken;
            if (wanted && !b._enabledState)
            {
                b._enabledState = true;
                Send(b, "OnEnable");
            }
            else if (!wanted && b._enabledState)
            {
                b._enabledState = false;
                Send(b, "OnDisable");
            }
        }

        private static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = _behaviours.Where(b => b._enabledState && !b._started).ToList()).Count > 0)
            {
                foreach (var b in pending.Where(b => b._enabledState && !b._started))
                {
                    b._started = true;
                    if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var b in _behaviours.ToArray())
            {
                if (b._enabledState && b._started && !b._destroyed) Send(b, message);
            }
        }

        /// <summary>Calls the behaviour's method of that name (any access level, the most derived one) if it has one.</summary>
        public static object Send(MonoBehaviour b, string message, Type argType = null, object arg = null)
        {
            var method = FindMethod(b.GetType(), message, argType);
            if (method == null) return null;
            try
            {
                return method.Invoke(b, argType == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        /// <summary>Sends the message to the behaviours of the object (only enabled ones unless the message reaches disabled ones too, as the engine's physics messages do).</summary>
        public static void SendToObject(GameObject go, string message, Type argType = null, object arg = null, bool includeDisabled = false)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var b in go._components.OfType<MonoBehaviour>().ToList().Where(b => b._awoken && (includeDisabled || b._enabledState)))
            {
                Send(b, message, argType, arg);
            }
        }

        private static MethodInfo FindMethod(Type type, string name, Type argType)
        {
            var key = (type, name);
            if (_methods.TryGetValue(key, out var found)) return found;
            var signature = argType == null ? Type.EmptyTypes : new[] { argType };
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, AnyInstance, null, signature, null);
            }
            return _methods[key] = found;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
            if (RethrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
        }

        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        #endregion

        #region Destroy and Instantiate

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            if (obj is GameObject || obj is Component) _pendingDestroys.Add((obj, Time.time + delay));
            else obj._destroyed = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) Teardown(mb);
                c._destroyed = true;
                c._gameObject._components.Remove(c);
                return;
            }
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) { obj._destroyed = true; return; }
            var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            foreach (var b in tree.SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList()) Teardown(b);
            go.transform._parent?._children.Remove(go.transform);
            go.transform._parent = null;
            foreach (var g in tree)
            {
                g._destroyed = true;
                g._components.ForEach(x => x._destroyed = true);
                _objects.Remove(g);
            }
        }

        private static void Teardown(MonoBehaviour b)
        {
            StopAllCoroutines(b);
            CancelInvoke(b, null);
            if (b._enabledState)
            {
                b._enabledState = false;
                Send(b, "OnDisable");
            }
            if (b._awoken) Send(b, "OnDestroy");
            b._destroyed = true;
            _behaviours.Remove(b);
        }

        /// <summary>
        /// Clones an object with its children and components. Fields the engine would serialize are copied (public
        /// ones and [SerializeField] ones; all fields of the engine's own components), references into the cloned
        /// hierarchy point at the clones, lists and arrays are copied, events start empty.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CloneTree(source, map);
                foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields((Component)pair.Key, (Component)pair.Value, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, worldSpace);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            });
            return original is Component ? map[original] : copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go._activeSelf = source._activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source._components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            var engine = typeof(Object).Assembly;
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(AnyInstance).Where(f => (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && !f.IsLiteral))
                {
                    if (t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType(), true);
                case Array a:
                    var array = (Array)a.Clone();
                    for (var i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                case IList l when l.GetType().IsGenericType && l.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var item in l) list.Add(Remap(item, map));
                    return list;
                default: return value;
            }
        }

        #endregion

        #region Coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null) co._done = true;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in _coroutines.Where(c => c._owner == owner && c._routine == routine)) co._done = true;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in _coroutines.Where(c => c._owner == owner)) co._done = true;
        }

        private static void Resume(Coroutine.Phase phase)
        {
            foreach (var co in _coroutines.ToArray())
            {
                if (co._done || co._phase != phase) continue;
                if (co._waitFor != null)
                {
                    if (!co._waitFor._done) continue;
                    co._waitFor = null;
                }
                else if (phase == Coroutine.Phase.Normal && (Time.frameCount < co._resumeFrame || Time.time < co._wakeTime)) continue;
                co._phase = Coroutine.Phase.Normal;
                Step(co);
            }
            _coroutines.RemoveAll(c => c._done);
        }

        private static void Step(Coroutine co)
        {
            while (!co._done)
            {
                if (co._stack.Count == 0) { co._done = true; return; }
                var e = co._stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { co._done = true; Report(ex); return; }
                if (co._done) return;
                if (!more) { co._stack.Pop(); continue; }
                co._resumeFrame = Time.frameCount + 1;
                co._wakeTime = 0f;
                switch (e.Current)
                {
                    case IEnumerator nested: co._stack.Push(nested); continue;
                    case Coroutine other: if (!other._done) co._waitFor = other; return;
                    case WaitForSeconds w: co._wakeTime = Time.time + w._seconds; return;
                    case WaitForFixedUpdate _: co._phase = Coroutine.Phase.Fixed; return;
                    case WaitForEndOfFrame _: co._phase = Coroutine.Phase.EndOfFrame; return;
                    default: return;
                }
            }
        }

        private class InvokeEntry
        {
            public MonoBehaviour Owner; public string Method; public float Next; public float Rate; public int Frame;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, Next = Time.time + time, Rate = rate, Frame = Time.frameCount });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            _invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));

        private static void RunInvokes()
        {
            foreach (var i in _invokes.ToArray().Where(i => i.Frame < Time.frameCount && Time.time >= i.Next))
            {
                if (i.Rate > 0) i.Next += i.Rate; else _invokes.Remove(i);
                Send(i.Owner, i.Method);
            }
        }

        #endregion
    }

    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal enum Phase { Normal, Fixed, EndOfFrame }
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal int _resumeFrame;
        internal float _wakeTime;
        internal Phase _phase;
        internal Coroutine _waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
            _stack.Push(routine);
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }
}
