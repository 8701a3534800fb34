// Stand-in for Unity's native core: object registry, activation and message order, coroutines, deferred destruction, frame loop, scene swap.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>
        /// Step advances Now by exactly this much, so every frame lasts a thirtieth of a second; in
        /// Unity the frame time follows the real clock.
        /// </summary>
        internal const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly Dictionary<int, (string Name, Action Build)> Scenes = new Dictionary<int, (string, Action)>();
        private static readonly List<Timer> Timers = new List<Timer>();
        internal static bool InFrame;
        internal static int Frame;
        internal static double Now;
        internal static int Templates;
        internal static int CurrentScene = -1;
        private static bool _dirty;
        private static (int Index, AsyncOperation Op, int Frame, bool Async)? _pendingLoad;

        private sealed class Timer { public double Due; public int Frame; public Object Owner; public Action Act; }

        // ---------- registry ----------
        internal static void Register(GameObject go)
        {
            if (Templates > 0) return;
            go._inScene = true;
            Objects.Add(go);
            Roots.Add(go);
        }

        private static void Compact()
        {
            if (!_dirty) return;
            _dirty = false;
            Objects.RemoveAll(g => g._destroyed);
            Behaviours.RemoveAll(b => b._destroyed);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            for (int i = 0; i < Objects.Count; i++)
            {
                var go = Objects[i];
                if (go._destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                for (int j = 0; j < go._components.Count; j++)
                {
                    var c = go._components[j];
                    if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static List<Transform> RootTransforms(GameObject go)
        {
            return go._inScene ? Roots.ConvertAll(g => g._transform) : new List<Transform> { go._transform };
        }

        internal static void MoveRoot(GameObject go, int index)
        {
            if (!go._inScene) return;
            Roots.Remove(go);
            Roots.Insert(Math.Max(0, Math.Min(index, Roots.Count)), go);
        }

        // ---------- components and activation ----------
        internal static bool IsUi(Type t)
        {
            return t.Assembly == typeof(Engine).Assembly && (t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro");
        }

        internal static Component AddComponent(GameObject go, Type type, bool messages)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a component type that can be added");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) go.UseRectTransform();
                return go._transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && go.GetComponent(req) == null) AddComponent(go, req, messages);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            Attach(go, c);
            Serial.ApplyDefaults(c, 0);
            if (IsUi(type)) go.UseRectTransform();
            if (messages && go._inScene && go.activeInHierarchy) Wake(c);
            return c;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c._gameObject = go;
            go._components.Add(c);
            if (go._inScene && c is MonoBehaviour mb) Behaviours.Add(mb);
        }

        private static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b._destroyed) return;
            var mb = b as MonoBehaviour;
            if (!b._awake)
            {
                b._awake = true;
                if (mb != null) Call(mb, Msg.Awake);
            }
            if (b._enabled && !b._onEnabled && !b._destroyed && b._gameObject.activeInHierarchy)
            {
                b._onEnabled = true;
                if (mb != null) Call(mb, Msg.OnEnable);
                (b as Animator)?.OnEnabled();
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (go._destroyed || !go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (var child in go._transform._children.ToArray())
                if (child._gameObject._activeSelf && go.activeInHierarchy) Activate(child._gameObject);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                if (c is MonoBehaviour m) StopCoroutines(m, x => true);
                if (c is Behaviour b && b._onEnabled)
                {
                    b._onEnabled = false;
                    if (b is MonoBehaviour mb) Call(mb, Msg.OnDisable);
                }
            }
            foreach (var child in go._transform._children.ToArray())
                if (child._gameObject._activeSelf) Deactivate(child._gameObject);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go._activeSelf == value) return;
            bool was = go.activeInHierarchy;
            go._activeSelf = value;
            bool now = go.activeInHierarchy;
            if (!go._inScene || was == now) return;
            if (now) Activate(go); else Deactivate(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b._enabled == value) return;
            b._enabled = value;
            var go = b._gameObject;
            if (go == null || !go._inScene || b._destroyed || !go.activeInHierarchy) return;
            if (value) Wake(b);
            else if (b._onEnabled)
            {
                b._onEnabled = false;
                if (b is MonoBehaviour mb) Call(mb, Msg.OnDisable);
            }
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (parent == t._parent) return;
            if (parent != null && parent.IsChildOf(t)) { Debug.LogError("SetParent: a transform cannot become a child of itself"); return; }
            var go = t._gameObject;
            bool was = go.activeInHierarchy;
            var wp = t.position; var wr = t.rotation; var ws = t.lossyScale;
            if (t._parent != null) t._parent._children.Remove(t); else Roots.Remove(go);
            t._parent = parent;
            if (parent != null) parent._children.Add(t); else if (go._inScene) Roots.Add(go);
            if (worldPositionStays)
            {
                t.position = wp; t.rotation = wr;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                t._localScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            if (!go._inScene) return;
            bool now = go.activeInHierarchy;
            if (now && !was) Activate(go); else if (!now && was) Deactivate(go);
        }

        // ---------- instantiate ----------
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serial.CopyFields(so, copy, null);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? (original as Component)?._gameObject;
            if (src == null)
            {
                // Objects that are neither ScriptableObject nor GameObject or Component come back
                // as a fresh default instance with only the name set; Unity's Instantiate copies
                // their data too.
                var asset = (Object)Activator.CreateInstance(original.GetType(), true);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var comps = new List<(Component, Component)>();
            var clone = CloneGo(src, map, comps);
            foreach (var (a, b) in comps) Serial.CopyFields(a, b, map);
            clone.name = src.name + "(Clone)";
            var t = clone._transform;
            if (parent == null || worldPositionStays) { t.position = src._transform.position; t.rotation = src._transform.rotation; }
            if (parent != null) SetParent(t, parent, worldPositionStays);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            if (clone._inScene && clone.activeInHierarchy) Activate(clone);
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneGo(GameObject o, Dictionary<Object, Object> map, List<(Component, Component)> comps)
        {
            var g = new GameObject(o.name, o._transform is RectTransform) { layer = o.layer, tag = o.tag };
            g._activeSelf = o._activeSelf;
            map[o] = g; map[o._transform] = g._transform;
            comps.Add((o._transform, g._transform));
            foreach (var c in o._components)
            {
                if (c is Transform || c._destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(g, cc);
                map[c] = cc;
                comps.Add((c, cc));
            }
            foreach (var child in o._transform._children)
            {
                var gc = CloneGo(child._gameObject, map, comps);
                Roots.Remove(gc);
                gc._transform._parent = g._transform;
                g._transform._children.Add(gc._transform);
            }
            return g;
        }

        // ---------- destroy ----------
        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            var owner = obj as GameObject ?? (obj as Component)?._gameObject;
            if (owner != null && !owner._inScene) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            if (delay > 0f) { Schedule(delay, null, () => Destroy(obj, 0f)); return; }
            if (!PendingDestroy.Contains(obj)) PendingDestroy.Add(obj);
        }

        internal static void FlushDestroy()
        {
            while (PendingDestroy.Count > 0)
            {
                var batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            _dirty = true;
            if (obj is GameObject go)
            {
                if (go._inScene && go.activeInHierarchy) Deactivate(go);
                SendDestroy(go);
                var t = go._transform;
                if (t._parent != null) t._parent._children.Remove(t); else Roots.Remove(go);
                Kill(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                var mb = c as MonoBehaviour;
                if (c is Behaviour b && b._onEnabled)
                {
                    b._onEnabled = false;
                    if (mb != null) Call(mb, Msg.OnDisable);
                }
                if (mb != null)
                {
                    StopCoroutines(mb, x => true);
                    if (mb._awake) Call(mb, Msg.OnDestroy);
                }
                c._gameObject._components.Remove(c);
                c._destroyed = true;
            }
            else obj._destroyed = true;
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour mb && mb._awake && !mb._destroyed) Call(mb, Msg.OnDestroy);
            foreach (var child in go._transform._children.ToArray()) SendDestroy(child._gameObject);
        }

        private static void Kill(GameObject go)
        {
            foreach (var c in go._components)
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                c._destroyed = true;
            }
            go._destroyed = true;
            foreach (var child in go._transform._children.ToArray()) Kill(child._gameObject);
        }

        // ---------- messages ----------
        internal enum Msg { Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy }

        private static readonly Dictionary<Type, MethodInfo[]> MsgCache = new Dictionary<Type, MethodInfo[]>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> NamedCache = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, Func<MethodInfo, bool> ok)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && ok(m)) return m;
            return null;
        }

        private static MethodInfo[] Messages(Type type)
        {
            if (!MsgCache.TryGetValue(type, out var ms))
            {
                var names = Enum.GetNames(typeof(Msg));
                ms = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++) ms[i] = FindMethod(type, names[i], m => m.GetParameters().Length == 0);
                MsgCache[type] = ms;
            }
            return ms;
        }

        internal static void Call(MonoBehaviour mb, Msg msg)
        {
            var m = Messages(mb.GetType())[(int)msg];
            if (m == null) return;
            object r = Invoke(m, mb, null);
            // Any message method returning IEnumerator is run as a coroutine here, Awake and
            // Update included; in Unity, Awake and Update cannot be coroutines.
            if (r is IEnumerator e) StartCoroutine(mb, e);
        }

        internal static object Invoke(MethodBase m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static bool CallByName(object target, string name, object value)
        {
            var key = (target.GetType(), name, value != null);
            if (!NamedCache.TryGetValue(key, out var m))
            {
                m = FindMethod(target.GetType(), name, x => x.GetParameters().Length == (value != null ? 1 : 0))
                    ?? FindMethod(target.GetType(), name, x => x.GetParameters().Length <= 1);
                NamedCache[key] = m;
            }
            if (m == null) return false;
            var ps = m.GetParameters();
            var r = Invoke(m, target, ps.Length == 0 ? null : new[] { Adapt(value, ps[0].ParameterType) });
            if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            return true;
        }

        internal static object Adapt(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            try
            {
                if (t.IsEnum) return v is string s ? Enum.Parse(t, s, true) : Enum.ToObject(t, Convert.ToInt64(v, CultureInfo.InvariantCulture));
                if (v is IConvertible) return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            }
            catch (Exception) { }
            return v;
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb._destroyed || mb._gameObject == null || !mb._gameObject._inScene || !mb._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { _owner = mb, _root = routine };
            c._stack.Push(routine);
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
        {
            foreach (var c in Coroutines.ToArray())
                if (c._owner == (object)mb && which(c)) Finish(c);
        }

        private static void Finish(Coroutine c)
        {
            c._done = true;
            Coroutines.Remove(c);
        }

        private static void Advance(Coroutine c)
        {
            while (!c._done)
            {
                var top = c._stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(c); return; }
                if (c._done) return;
                if (!moved)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                c._wait = y;
                c._frame = Frame;
                if (y is IEnumerator e) { c._stack.Push(e); continue; }
                if (y is WaitForSeconds w) c._until = Now + w._seconds;
                if (y is Coroutine other && other._done) continue;
                return;
            }
        }

        private static bool Ready(Coroutine c)
        {
            if (c._frame >= Frame) return false;
            switch (c._wait)
            {
                case WaitForSeconds _: return Now >= c._until - 1e-6;
                case Coroutine o: return o._done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        private static void StepCoroutines()
        {
            foreach (var c in Coroutines.ToArray())
                if (!c._done && Ready(c)) Advance(c);
        }

        // ---------- timers (animator events, store and ads callbacks, delayed destroy) ----------
        internal static void Schedule(float delay, Object owner, Action act)
        {
            Timers.Add(new Timer { Due = Now + delay, Frame = Frame, Owner = owner, Act = act });
        }

        private static void RunTimers()
        {
            foreach (var t in Timers.ToArray())
            {
                if (t.Frame >= Frame || Now < t.Due - 1e-6) continue;
                Timers.Remove(t);
                if ((object)t.Owner != null && t.Owner == null) continue;
                Guard(t.Act);
            }
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------- frame ----------
        internal static void Step(Action events)
        {
            if (InFrame) throw new InvalidOperationException("EngineHost.Step called from inside a frame");
            Frame++;
            Now += FrameTime;
            InFrame = true;
            try
            {
                Compact();
                foreach (var mb in Behaviours.ToArray())
                    if (!mb._started && !mb._destroyed && mb._awake && mb.isActiveAndEnabled) { mb._started = true; Call(mb, Msg.Start); }
                if (events != null) Guard(events);
                foreach (var mb in Behaviours.ToArray())
                    if (mb._started && !mb._destroyed && mb.isActiveAndEnabled) Call(mb, Msg.Update);
                StepCoroutines();
                RunTimers();
                foreach (var mb in Behaviours.ToArray())
                    if (mb._started && !mb._destroyed && mb.isActiveAndEnabled) Call(mb, Msg.LateUpdate);
                FlushDestroy();
                ProcessSceneLoad();
            }
            finally
            {
                InFrame = false;
                Input.EndFrame();
            }
        }

        // ---------- scenes ----------
        internal static AsyncOperation LoadScene(int index, bool async)
        {
            if (!Scenes.ContainsKey(index))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            // A non-async load outside a frame swaps the scene at once and returns a finished
            // operation, whereas Unity's LoadScene loads in the next frame; inside a frame the
            // swap waits for ProcessSceneLoad at the frame's end.
            if (!async && !InFrame) { SwapScene(index); op.isDone = true; return op; }
            _pendingLoad = (index, op, Frame, async);
            return op;
        }

        private static void ProcessSceneLoad()
        {
            if (_pendingLoad == null) return;
            var v = _pendingLoad.Value;
            if (v.Async && Frame <= v.Frame) return;
            _pendingLoad = null;
            SwapScene(v.Index);
            v.Op.isDone = true;
        }

        private static void SwapScene(int index)
        {
            FlushDestroy();
            foreach (var root in Roots.ToArray())
                if (!root._dontDestroy) DestroyNow(root);
            CurrentScene = index;
            Guard(Scenes[index].Build);
        }

        internal static void ResetAll()
        {
            _pendingLoad = null;
            foreach (var root in Roots.ToArray()) DestroyNow(root);
            PendingDestroy.Clear(); Objects.Clear(); Roots.Clear(); Behaviours.Clear(); Coroutines.Clear(); Timers.Clear();
            Frame = 0; Now = 0; InFrame = false; Templates = 0; CurrentScene = -1;
        }
    }
}
