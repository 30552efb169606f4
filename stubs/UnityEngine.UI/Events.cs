// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction): persistent (scene-wired) calls kept as serialized data, then runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    // One call wired as a scene file would: a target, a method name and an optional static argument.
    // Serializable, so Instantiate copies it and points target at the copy when it lies inside the copied hierarchy.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public PersistentListenerMode mode;
        public Object objectArgument;
        public int intArgument;
        public float floatArgument;
        public string stringArgument;
        public bool boolArgument;

        internal object Argument => mode switch
        {
            PersistentListenerMode.Object => objectArgument,
            PersistentListenerMode.Int => intArgument,
            PersistentListenerMode.Float => floatArgument,
            PersistentListenerMode.String => stringArgument,
            PersistentListenerMode.Bool => boolArgument,
            _ => null,
        };
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Host hooks: wire a call as the scene would. Without an argument the method gets the event's value
        // (if it takes one) or is called plain (parameters with defaults get their defaults).
        public void AddPersistentListener(Object target, string methodName) => Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.EventDefined });
        public void AddPersistentListener(Object target, string methodName, float argument) => Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.Float, floatArgument = argument });
        public void AddPersistentListener(Object target, string methodName, int argument) => Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.Int, intArgument = argument });
        public void AddPersistentListener(Object target, string methodName, string argument) => Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.String, stringArgument = argument });
        public void AddPersistentListener(Object target, string methodName, bool argument) => Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.Bool, boolArgument = argument });
        public void AddPersistentListener(Object target, string methodName, Object argument) => Add(target, methodName, new PersistentCall { mode = PersistentListenerMode.Object, objectArgument = argument });

        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].target;
        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].methodName;

        private void Add(Object target, string methodName, PersistentCall call)
        {
            call.target = target;
            call.methodName = methodName;
            m_PersistentCalls.Add(call);
        }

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

                MethodInfo method = null;
                object[] args = null;
                if (call.mode != PersistentListenerMode.EventDefined)
                {
                    object arg = call.Argument;
                    method = methods.FirstOrDefault(m => OneParameter(m, arg?.GetType() ?? typeof(Object)));
                    args = new[] { arg };
                }
                else
                {
                    method = methods.FirstOrDefault(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(dynamicTypes));
                    args = dynamicArgs;
                    if (method == null)
                    {
                        method = methods.FirstOrDefault(m => m.GetParameters().All(p => p.HasDefaultValue));
                        args = method?.GetParameters().Select(p => p.DefaultValue).ToArray();
                    }
                }
                if (method == null)
                {
                    Debug.LogError($"UnityEvent: no method {call.target.GetType().Name}.{call.methodName} fits this call");
                    continue;
                }
                method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        private static bool OneParameter(MethodInfo m, Type argType)
        {
            var ps = m.GetParameters();
            return ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> _listeners;

        public void AddListener(UnityAction call) => (_listeners ??= new List<UnityAction>()).Add(call);
        public void RemoveListener(UnityAction call) => _listeners?.Remove(call);
        public void RemoveAllListeners() => _listeners?.Clear();

        public void Invoke()
        {
            InvokePersistent(Type.EmptyTypes, Array.Empty<object>());
            if (_listeners != null)
                foreach (var l in _listeners.ToArray()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> _listeners;

        public void AddListener(UnityAction<T0> call) => (_listeners ??= new List<UnityAction<T0>>()).Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners?.Remove(call);
        public void RemoveAllListeners() => _listeners?.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new[] { typeof(T0) }, new object[] { arg0 });
            if (_listeners != null)
                foreach (var l in _listeners.ToArray()) l(arg0);
        }
    }
}
