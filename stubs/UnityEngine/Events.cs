// Stand-in for Unity's UnityEngine.Events: UnityAction, UnityEvent (runtime listeners and the persistent calls a view stores).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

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

        internal void AddPersistent(Object target, string method, object arg, bool hasArg)
        {
            _persistent.Add(new PersistentCall { target = target, method = method, arg = arg, hasArg = hasArg });
        }

        // Persistent calls first, then runtime listeners, as Unity does; exceptions reach the caller.
        internal void InvokePersistent()
        {
            foreach (var p in _persistent.ToArray())
            {
                if (p.target == null || string.IsNullOrEmpty(p.method)) continue;
                bool has = p.hasArg;
                var m = Engine.FindMethod(p.target.GetType(), p.method, x => x.GetParameters().Length == (has ? 1 : 0));
                if (m == null) { Debug.LogError("UnityEvent: no method " + p.target.GetType().Name + "." + p.method); continue; }
                object[] args = null;
                if (has)
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    var a = p.arg;
                    if (a is string s && typeof(Object).IsAssignableFrom(pt)) a = Resources.Load(s.TrimStart('@'), pt);
                    args = new[] { Engine.Adapt(a, pt) };
                }
                Serial.InvokeRethrow(m, p.target, args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only AddListener is offered. Unity's RemoveListener and RemoveAllListeners are absent in
        /// this stub.
        /// </summary>
        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var d in _listeners.ToArray()) ((UnityAction)d)();
        }
    }
}
