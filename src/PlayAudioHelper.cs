/*
 * Plays a named sound at full volume and normal pitch through the SoundManager found at Start, or
 * logs a warning when none was found.
 */
using UnityEngine;

public class PlayAudioHelper : MonoBehaviour
{
    private SoundManager _soundManager;

    private void Start()
    {
        _soundManager = FindObjectOfType<SoundManager>();
    }

    public void PlaySound(string soundName)
    {
        if (!_soundManager)
        {
            Debug.LogWarningFormat("No Sound Manager detected, can't play sound {0}", soundName);
            return;
        }

        _soundManager.PlaySound(soundName, 1f, 1f);
    }
}
