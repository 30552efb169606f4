/*
 * Plays named one-shot sounds through one AudioSource and mutes music and effects by switching
 * mixer snapshots. Start reads the saved mute flags from PlayerPrefs, applies the matching
 * snapshots at once and builds the name-to-clip lookup from the SoundList. The setters save any
 * change and fade over fadeTime. PlaySound relies on that lookup, so a call made before Start gets
 * an empty clip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    [Header("Music Mixer")]
    public AudioMixer _musicMixer;
    public AudioMixerSnapshot _musicEnabledSnapshot, _musicMutedSnapshot;

    [Header("Sfx Mixer")]
    public AudioMixer _soundMixer;
    public AudioMixerSnapshot _soundEnabledSnapshot, _soundMutedSnapshot;

    public SoundList _soundList;

    private AudioSource _sfxAudioSource;
    private bool _musicMuted, _soundMuted;
    private Dictionary<string, AudioClip> _soundClips = new Dictionary<string, AudioClip>();

    public bool SoundEnabled { get { return !_soundMuted; } }
    public bool MusicEnabled
    {
        get { return !_musicMuted; }
    }

    private void Awake()
    {
        _sfxAudioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        // Any stored value above zero counts as muted. A missing key reads as 0, so both start
        // unmuted.
        _musicMuted = PlayerPrefs.GetInt("MusicMuted", 0) > 0;
        _soundMuted = PlayerPrefs.GetInt("SoundMuted", 0) > 0;

        if (_musicMuted)
        {
            _musicMutedSnapshot.TransitionTo(0f);
        }
        else
        {
            _musicEnabledSnapshot.TransitionTo(0f);
        }

        if (_soundMuted)
        {
            _soundMutedSnapshot.TransitionTo(0f);
        }
        else
        {
            _soundEnabledSnapshot.TransitionTo(0f);
        }

        _soundClips.Clear();
        foreach (SoundList.SoundEntry sound in _soundList._soundEntries)
        {
            // When names repeat, the first entry in the list wins.
            if (!_soundClips.ContainsKey(sound._name))
            {
                _soundClips.Add(sound._name, sound._clip);
            }
        }
    }

    public void ToggleMusic(float fadeTime = 0.3f)
    {
        SetMusicMuted(!_musicMuted, fadeTime);
    }

    public void ToggleSound(float fadeTime = 0.3f)
    {
        SetSoundMuted(!_soundMuted, fadeTime);
    }

    public void SetSoundMuted(bool muted, float fadeTime = 0.3f)
    {
        // Asking for the current state again does nothing: no save and no transition.
        if (_soundMuted == muted) return;

        _soundMuted = muted;

        PlayerPrefs.SetInt("SoundMuted", _soundMuted ? 1 : 0);
        PlayerPrefs.Save();

        if (_soundMuted)
        {
            _soundMutedSnapshot.TransitionTo(fadeTime);
        }
        else
        {
            _soundEnabledSnapshot.TransitionTo(fadeTime);
        }
    }

    public void SetMusicMuted(bool muted, float fadeTime = 0.3f)
    {
        if (_musicMuted == muted) return;

        _musicMuted = muted;

        PlayerPrefs.SetInt("MusicMuted", _musicMuted ? 1 : 0);
        PlayerPrefs.Save();

        if (_musicMuted)
        {
            _musicMutedSnapshot.TransitionTo(fadeTime);
        }
        else
        {
            _musicEnabledSnapshot.TransitionTo(fadeTime);
        }
    }

    public void PlaySound(string clipName, float volume = 1f, float pitch = 1f)
    {
        AudioClip clip = GetAudioClipNamed(clipName);
        // These values stay on the shared source until the next PlaySound sets them.
        _sfxAudioSource.volume = volume;
        _sfxAudioSource.pitch = pitch;
        _sfxAudioSource.PlayOneShot(clip);
    }


    AudioClip GetAudioClipNamed(string clipName)
    {
        AudioClip clip;
        // An unknown name yields a new empty AudioClip instead of null.
        return _soundClips.TryGetValue(clipName, out clip) ? clip : new AudioClip();
    }

}
