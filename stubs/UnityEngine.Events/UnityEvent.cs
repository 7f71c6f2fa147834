// Stand-in for UnityEngine.Events: UnityEvent with run-time listeners and the persistent calls an
// inspector wires (a target object, a method name and an optional argument), which Instantiate
// points at the clone's own objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal struct PersistentCall
        {
            public Object target;
            public string method;
            public object argument;
        }
        internal List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>Wires a call as the inspector does: the method is found by name on the target when invoked.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
            => persistent.Add(new PersistentCall { target = target, method = methodName, argument = argument });


        protected void InvokePersistent(params object[] dynamicArgs)
        {
            foreach (var call in persistent.ToArray())
                if (call.target != null)
                    PlayerLoop.CallMethod(call.target, call.method, call.argument != null ? new[] { call.argument } : dynamicArgs);
        }

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var call in persistent)
                copy.persistent.Add(new PersistentCall
                {
                    target = call.target != null && map.TryGetValue(call.target, out var t) ? t : call.target,
                    method = call.method,
                    argument = call.argument,
                });
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void RemoveListener(UnityAction a) => listeners.Remove(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in listeners.ToArray()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => listeners.Add(a);
        public void RemoveListener(UnityAction<T0> a) => listeners.Remove(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg)
        {
            InvokePersistent(arg);
            foreach (var l in listeners.ToArray()) l(arg);
        }
    }
}

namespace UnityEngine.Events
{
    [System.Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly System.Collections.Generic.List<UnityAction<T0, T1>> listeners = new System.Collections.Generic.List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> a) => listeners.Add(a);
        public void RemoveListener(UnityAction<T0, T1> a) => listeners.Remove(a);
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(arg0, arg1);
            foreach (var l in listeners.ToArray()) l(arg0, arg1);
        }
    }
}
