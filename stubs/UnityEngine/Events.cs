// Stand-in for Unity's UnityEngine.Events: UnityAction, UnityEvent (runtime listeners and the persistent calls a view stores).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal sealed class PersistentCall
    {
        [SerializeField] internal Object target;
        [SerializeField] internal string method;
        [SerializeField] internal object arg;
        [SerializeField] internal bool hasArg;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> _persistent = new List<PersistentCall>();
        internal readonly List<Delegate> _listeners = new List<Delegate>();

        public void RemoveAllListeners() { _listeners.Clear(); }

        public int GetPersistentEventCount() { return _persistent.Count; }

        internal void AddPersistent(Object target, string method, object arg, bool hasArg)
        {
            _persistent.Add(new PersistentCall { target = target, method = method, arg = arg, hasArg = hasArg });
        }

        // Persistent calls first, then runtime listeners, as Unity does; exceptions reach the caller.
        internal void InvokePersistent(object dynamicArg, bool hasDynamic)
        {
            foreach (var p in _persistent.ToArray())
            {
                if (p.target == null || string.IsNullOrEmpty(p.method)) continue;
                bool has = p.hasArg || hasDynamic;
                var m = Engine.FindMethod(p.target.GetType(), p.method, x => x.GetParameters().Length == (has ? 1 : 0));
                if (m == null) { Debug.LogError("UnityEvent: no method " + p.target.GetType().Name + "." + p.method); continue; }
                object[] args = null;
                if (has)
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    var a = p.hasArg ? p.arg : dynamicArg;
                    if (p.hasArg && a is string s && typeof(Object).IsAssignableFrom(pt)) a = Resources.Load(s.TrimStart('@'), pt);
                    args = new[] { Engine.Adapt(a, pt) };
                }
                Serial.InvokeRethrow(m, p.target, args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }

        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (var d in _listeners.ToArray()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (var d in _listeners.ToArray()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
