// Stand-in for UnityEngine's AudioSource and AudioClip: nothing is heard; each clip played is reported to the host's output.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's AudioClip carries length, channels and samples; this one carries only its name.
    /// </summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public bool playOnAwake { get; set; } = true;

        // From Play until Stop (clips have no length here).
        [field: NonSerialized] public bool isPlaying { get; private set; }

        private void OnEnable()
        {
            if (playOnAwake) Play();
        }

        // Restarts the source's clip.
        public void Play()
        {
            if (!CanPlay() || clip == null) return;
            isPlaying = true;
            Report(clip);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>
        /// volumeScale is ignored here, while Unity scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (CanPlay()) Report(clip);
        }

        private bool CanPlay()
        {
            if (enabled && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        private void Report(AudioClip played) =>
            EngineHost.Print($"sound: {(string.IsNullOrEmpty(played.name) ? "(none)" : played.name)} ({gameObject.name})");
    }
}
