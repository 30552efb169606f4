// Stand-in for UnityEngine.Audio (AudioMixer, AudioMixerSnapshot): a snapshot transition makes it its mixer's current one and is reported to the host.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        // The snapshot last transitioned to.
        public AudioMixerSnapshot currentSnapshot { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        [field: SerializeField] public AudioMixer audioMixer { get; set; }

        // Nothing fades here: the snapshot takes over at once, whatever the time.
        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null) audioMixer.currentSnapshot = this;
            EngineHost.Print($"snapshot: {name}");
        }
    }
}
