/*
 * Keeps a UI Toggle in step with an integer PlayerPrefs entry under prefKey. 1 means on, and every
 * change is written and saved at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPrefsToggle : MonoBehaviour {

	public string prefKey;
	private Toggle toggleComponent;

	// Use this for initialization
	void Start () 
	{
		toggleComponent = GetComponent<Toggle>();
		toggleComponent.onValueChanged.AddListener (OnValueChanged);
	}

	// Update is called once per frame
	void Update () 
	{

	}

	void OnEnable()
	{
		// Read on every enable. A missing key reads as 0, so the toggle shows off.
		GetComponent<Toggle>().isOn = PlayerPrefs.GetInt(prefKey) == 1;
	}

	void OnDisable()
	{

	}

	void OnValueChanged(bool value)
	{
		PlayerPrefs.SetInt( prefKey, value ? 1 : 0 );
		PlayerPrefs.Save();
	}
}
