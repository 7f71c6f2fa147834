// Stand-in for UnityEngine.Events: UnityEvent with the persistent calls an inspector wires (a
// target object, a method name and an optional argument), which Instantiate points at the clone's
// own objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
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
        public void Invoke() => InvokePersistent();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg) => InvokePersistent(arg);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1) => InvokePersistent(arg0, arg1);
    }
}
