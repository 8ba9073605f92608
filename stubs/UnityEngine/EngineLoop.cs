// Stand-in for the Unity engine's player loop (plain, no rendering/physics): the host drives frames, lifecycle messages and coroutines.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour Owner, string Method, float Rate, int Frame, float[] Next)> _invokes = new List<(MonoBehaviour, string, float, int, float[])>();
        private static readonly List<(Object Target, float Time)> _pendingDestroys = new List<(Object, float)>();
        private static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
        private static readonly List<MonoBehaviour> _dirty = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static int _buildDepth;
        private static Action _pendingSceneLoad;

        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool RethrowExceptions { get; set; }

        internal static List<GameObject> SceneObjects => _objects.Where(o => !o._destroyed && !o.IsAsset).ToList();

        public static void Tick(float deltaTime)
        {
            try
            {
                RunPending();
                Time.Advance(deltaTime);
                RunStarts();
                for (Time._fixedAccumulator += Time.deltaTime; Time._fixedAccumulator >= Time.fixedDeltaTime - 1e-6f; Time._fixedAccumulator -= Time.fixedDeltaTime)
                {
                    Time.inFixedTimeStep = true;
                    Broadcast("FixedUpdate");
                    Time.inFixedTimeStep = false;
                }
                Broadcast("Update");
                ResumeCoroutines();
                RunInvokes();
                Broadcast("LateUpdate");
                foreach (var camera in SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Camera>()).Where(c => c.enabled)) camera.Render();
                RunPending();
            }
            finally
            {
                Time.inFixedTimeStep = false;
                Input.EndFrame();
            }
        }

        public static void Run(int frames, float deltaTime = 1f / 60f)
        {
            for (var i = 0; i < frames; i++) Tick(deltaTime);
        }

        public static void RaisePause(bool paused)
        {
            foreach (var b in _behaviours.Where(b => b._enabledState).ToList()) Send(b, "OnApplicationPause", typeof(bool), paused);
        }

        public static void Post(Action action) => _posted.Enqueue(action);

        // Awake/OnEnable held back while the builder runs, then sent in creation order (as for a scene file's objects).
        public static void Build(Action builder)
        {
            _buildDepth++;
            try { builder(); }
            finally
            {
                if (--_buildDepth == 0)
                {
                    // Unity sets no order for Awake among a loaded scene's objects; here it
                    // follows creation order through the id.
                    var dirty = _dirty.Distinct().OrderBy(b => b._id).ToList();
                    _dirty.Clear();
                    dirty.ForEach(Refresh);
                }
            }
        }

        // A prefab: outside the scenes (no messages, not found by Find), cloned by Instantiate.
        public static GameObject NewPrefab(string name, Action<GameObject> build = null)
        {
            var go = new GameObject(name, typeof(RectTransform)) { _isAsset = true };
            Build(() => build?.Invoke(go));
            return go;
        }

        public static void Reset()
        {
            var rethrow = RethrowExceptions;
            RethrowExceptions = false;
            try { _objects.Where(o => o.transform.parent == null).ToList().ForEach(DestroyNow); }
            finally { RethrowExceptions = rethrow; }
            _objects.Clear(); _behaviours.Clear(); _coroutines.Clear(); _invokes.Clear(); _pendingDestroys.Clear();
            _posted.Clear(); _dirty.Clear(); Errors.Clear();
            _buildDepth = 0;
            _pendingSceneLoad = null;
            Time.ResetState(); Input.ResetState(); Screen.SetResolution(1280, 720, true); SceneManager.ResetState(); Resources.ResetState();
            PlayerPrefs.ResetState(); Application.ResetState(); Debug.ResetState();
            Purchasing.FakeStore.ResetState(); GameAnalyticsSDK.GameAnalytics.DesignEvents.Clear(); EventSystems.EventSystem.current = null;
        }

        internal static void Register(GameObject go) => _objects.Add(go);

        internal static void RequestSceneLoad(Action load) => _pendingSceneLoad = load;

        private static void RunPending()
        {
            for (var n = _posted.Count; n > 0 && _posted.TryDequeue(out var action); n--) Guard(action);
            foreach (var d in _pendingDestroys.Where(d => d.Time <= Time.time).ToList())
            {
                _pendingDestroys.Remove(d);
                DestroyNow(d.Target);
            }
            if (_pendingSceneLoad == null) return;
            var load = _pendingSceneLoad;
            _pendingSceneLoad = null;
            SceneObjects.Where(o => o.transform.parent == null && !o._dontDestroyOnLoad).ToList().ForEach(DestroyNow);
            Build(load);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(go.transform)) return go.transform;
                var t = (Transform)Activator.CreateInstance(type, true);
                t._gameObject = go;
                go.transform.MoveHierarchyTo(t);
                go._components[0] = go.transform = t;
                return t;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            return c;
        }

        private static void Attach(GameObject go, Component c)
        {
            c._gameObject = go;
            go._components.Add(c);
            if (!(c is MonoBehaviour m)) return;
            _behaviours.Add(m);
            Refresh(m);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) Refresh(b);
        }

        // Sends Awake, OnEnable or OnDisable as the object's activity and the enabled flag require.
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
            if (wanted == b._enabledState) return;
            b._enabledState = wanted;
            Send(b, wanted ? "OnEnable" : "OnDisable");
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
            // Messages go out in the order behaviours were added; unlike Unity, this stub ignores
            // any script execution order settings.
            foreach (var b in _behaviours.ToList().Where(b => b._enabledState && b._started && !b._destroyed)) Send(b, message);
        }

        // Calls the most derived method of that name (any access level), if any.
        public static object Send(MonoBehaviour b, string message, Type argType = null, object arg = null)
        {
            var key = (b.GetType(), message);
            if (!_methods.TryGetValue(key, out var method))
            {
                for (var t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, AnyInstance, null, argType == null ? Type.EmptyTypes : new[] { argType }, null);
                }
                _methods[key] = method;
            }
            try { return method?.Invoke(b, argType == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        // Physics messages reach disabled behaviours too (includeDisabled), as in the engine.
        public static void SendToObject(GameObject go, string message, Type argType = null, object arg = null, bool includeDisabled = false)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var b in go._components.OfType<MonoBehaviour>().Where(b => b._awoken && (includeDisabled || b._enabledState)).ToList()) Send(b, message, argType, arg);
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
            // In Unity an exception from a message or coroutine is only logged and the frame goes
            // on. Here it is also kept in Errors, and with RethrowExceptions set it is thrown out
            // of the current call, Tick included.
            if (RethrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
        }

        private static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Destroy(Object obj, float delay)
        {
            // A zero-delay Destroy is carried out by RunPending, after the tick's cameras have
            // rendered. Unity instead destroys the object after the current Update loop and always
            // before rendering.
            if (obj is GameObject || obj is Component) _pendingDestroys.Add((obj, Time.time + delay));
            else if (obj != null) obj._destroyed = true;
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
            // Destroying a Transform here destroys its whole game object and children. Unity
            // refuses to destroy a Transform component and logs an error instead.
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) { obj._destroyed = true; return; }
            var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            tree.SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList().ForEach(Teardown);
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
            _invokes.RemoveAll(i => i.Owner == b);
            if (b._enabledState)
            {
                b._enabledState = false;
                Send(b, "OnDisable");
            }
            if (b._awoken) Send(b, "OnDestroy");
            b._destroyed = true;
            _behaviours.Remove(b);
        }

        // Clones with children and components: serialized fields copied (public/[SerializeField]; all of the engine's own),
        // references into the clone remapped, lists/arrays copied, UnityEvents fresh.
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
                foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, worldSpace);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            });
            return original is Component ? map[original] : copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                _activeSelf = source._activeSelf, layer = source.layer, tag = source.tag
            };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source._components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform) CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(AnyInstance).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)))
                {
                    if (t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                // Each UnityEvent in a clone starts empty. Unity's Instantiate copies the
                // serialized persistent listeners of such events.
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

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner, _routine = routine };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null) co._done = true;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine) => _coroutines.Where(c => c._owner == owner && c._routine == routine).ToList().ForEach(StopCoroutine);
        internal static void StopAllCoroutines(MonoBehaviour owner) => _coroutines.Where(c => c._owner == owner).ToList().ForEach(StopCoroutine);

        private static void ResumeCoroutines()
        {
            foreach (var co in _coroutines.ToList().Where(c => !c._done))
            {
                if (co._waitFor != null ? co._waitFor._done : Time.frameCount >= co._resumeFrame && Time.time >= co._wakeTime)
                {
                    co._waitFor = null;
                    Step(co);
                }
            }
            _coroutines.RemoveAll(c => c._done);
        }

        // Runs to the next yield: null/anything = next frame, WaitForSeconds, a Coroutine to finish, an IEnumerator run nested at once.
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
                co._wakeTime = e.Current is WaitForSeconds w ? Time.time + w._seconds : 0f;
                if (e.Current is IEnumerator nested) co._stack.Push(nested);
                else
                {
                    if (e.Current is Coroutine other && !other._done) co._waitFor = other;
                    return;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) => _invokes.Add((owner, method, rate, Time.frameCount, new[] { Time.time + time }));
        internal static void CancelInvoke(MonoBehaviour owner, string method) => _invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));

        private static void RunInvokes()
        {
            foreach (var i in _invokes.ToList().Where(i => i.Frame < Time.frameCount && Time.time >= i.Next[0]))
            {
                if (i.Rate > 0) i.Next[0] += i.Rate;
                else _invokes.Remove(i);
                Send(i.Owner, i.Method);
            }
        }
    }

    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal int _resumeFrame;
        internal float _wakeTime;
        internal Coroutine _waitFor;
        internal Coroutine() { }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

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
