/*
 * Asset listing named audio clips, which SoundManager reads into a lookup by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundList : ScriptableObject
{
    [System.Serializable]
    public struct SoundEntry
    {
        public string _name;
        public AudioClip _clip;
    }

    public List<SoundEntry> _soundEntries;
}
