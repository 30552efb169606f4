/*
 * Keeps the character and tube catalogues plus the selected index into each. Awake reads both
 * indices from PlayerPrefs, falling back to 0 when a key is absent. SaveCharacterSelection writes
 * them back under the same keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : MonoBehaviour 
{
    public List<CharacterData> _characterData;
	public List<TubeData> _tubeData;
    public int CurrentCharacterIndex;
	public int CurrentTubeIndex;

	// Use this for initialization
	void Awake () 
	{
		LoadCharacterSelection();
	}

	public void SaveCharacterSelection()
	{
		PlayerPrefs.SetInt("CharacterIndex", this.CurrentCharacterIndex);
		PlayerPrefs.SetInt("TubeIndex", this.CurrentTubeIndex);
		// Flushes PlayerPrefs to storage now rather than waiting for them to be written later.
		PlayerPrefs.Save();
	}

	public void LoadCharacterSelection()
	{
		this.CurrentCharacterIndex = PlayerPrefs.GetInt("CharacterIndex", 0);
		this.CurrentTubeIndex = PlayerPrefs.GetInt("TubeIndex", 0);
	}

}
