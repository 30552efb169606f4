// Stand-in for UnityEngine's Animator: records triggers and bools; clip events are attached by the host (AddClipEvent)
// and sent with SendMessage a set unscaled time after their parameter is set or the animator is enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [Serializable]
        public class ClipEvent
        {
            public string parameter;
            public string method;
            public float delay;
        }

        // Clip events belong to the animator's clips, so Instantiate copies them with it.
        [SerializeField] private List<ClipEvent> m_ClipEvents = new List<ClipEvent>();

        // Run-time state: a copy starts afresh.
        [NonSerialized] private readonly List<string> _triggers = new List<string>();
        [NonSerialized] private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        [NonSerialized] private int _run;   // counts disables; clips started before a disable do not finish

        // Host hook. parameter names a trigger (sent after each SetTrigger), a bool (sent when it turns true;
        // "!name" when it turns false), a state (sent after CrossFade to it), or null (sent after each enable).
        public void AddClipEvent(string parameter, string method, float delay)
        {
            m_ClipEvents.Add(new ClipEvent { parameter = parameter, method = method, delay = delay });
        }

        // Every trigger set while the animator ran, in order.
        public IReadOnlyList<string> Triggers => _triggers;

        private bool Running => enabled && gameObject.activeInHierarchy;

        // As in Unity, an animator that is not running ignores parameters.
        public void SetTrigger(string name)
        {
            if (!Running) return;
            _triggers.Add(name);
            StartClips(name);
        }

        public void ResetTrigger(string name) { }

        public void SetBool(string name, bool value)
        {
            if (!Running || GetBool(name) == value) return;
            _bools[name] = value;
            StartClips(value ? name : "!" + name);
        }

        public bool GetBool(string name) => _bools.TryGetValue(name, out bool v) && v;

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            if (!Running) return;
            StartClips(stateName);
        }

        private void OnEnable() => StartClips(null);

        // Leaving play resets the parameters, as an animator that does not keep its state on disable.
        private void OnDisable()
        {
            _run++;
            _bools.Clear();
        }

        private void StartClips(string parameter)
        {
            foreach (var e in m_ClipEvents)
            {
                if (e.parameter != parameter) continue;
                int run = _run;
                string method = e.method;
                EngineHost.Schedule(e.delay, () =>
                {
                    if (this != null && run == _run && Running) gameObject.SendMessage(method);
                });
            }
        }
    }
}
