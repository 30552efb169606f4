// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction<T0>): persistent (scene-wired) calls kept as serialized data, then runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    // One call wired as a scene file would: a target and a method name.
    // Serializable, so Instantiate copies it and points target at the copy when it lies inside the copied hierarchy.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Host hook: wire a call as the scene would. The method gets the event's value
        // (if it takes one) or is called plain (parameters with defaults get their defaults).
        public void AddPersistentListener(Object target, string methodName) => m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        // Calls the persistent calls in order; dynamicArgs holds the event's value (none for UnityEvent).
        protected void InvokePersistent(Type[] dynamicTypes, object[] dynamicArgs)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.target == null || string.IsNullOrEmpty(call.methodName)) continue;
                var methods = new List<MethodInfo>();
                for (var t = call.target.GetType(); t != null; t = t.BaseType)
                    methods.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == call.methodName));

                var method = methods.FirstOrDefault(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(dynamicTypes));
                var args = dynamicArgs;
                if (method == null)
                {
                    method = methods.FirstOrDefault(m => m.GetParameters().All(p => p.HasDefaultValue));
                    args = method?.GetParameters().Select(p => p.DefaultValue).ToArray();
                }
                if (method == null)
                {
                    Debug.LogError($"UnityEvent: no method {call.target.GetType().Name}.{call.methodName} fits this call");
                    continue;
                }
                method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokePersistent(Type.EmptyTypes, Array.Empty<object>());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> _listeners;

        public void AddListener(UnityAction<T0> call) => (_listeners ??= new List<UnityAction<T0>>()).Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new[] { typeof(T0) }, new object[] { arg0 });
            if (_listeners != null)
                foreach (var l in _listeners.ToArray()) l(arg0);
        }
    }
}
