/*
 * Runs the settings canvas: music, sound and alert toggles, external links, a support mail link,
 * and Google Play sign-in panels. Awake hides the canvas and builds a version label from the app
 * version and a build number read from a JSON manifest in Resources. Show enables the canvas,
 * registers it with UserInterfaceManager and syncs the toggles and panels with the current state.
 * Hide undoes the first two steps. A "SignedIn" event swaps the panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SELSALIO;

public class SettingsScreen : MonoBehaviour 
{
	public Toggle _musicToggle;
	public Toggle _soundToggle;
	public Toggle _alertsToggle;

	public GameObject _googlePlaySignInPanel;
	public GameObject _googlePlaySignOutPanel;
	
	public TextMeshProUGUI _versionString;

	private Canvas _canvas;
	private SoundManager _soundManager;
	private int _buildNum;

	void Awake()
	{
		_canvas = GetComponent<Canvas>();
		_soundManager = GameObject.FindObjectOfType<SoundManager>();
		 
		// disable canvas initially;
		_canvas.enabled = false;

		var json = (TextAsset)Resources.Load("UnityCloudBuildManifest.json");
		// Stays 0 when the resource is missing. TryParse also writes 0 when the value does not
		// parse.
		int buildNum = 0;
		if (json != null)
		{
			var jsonString = json.text;
			var dict = EveryplayMiniJSON.Json.Deserialize(jsonString) as Dictionary<string, object>;

			if (dict.ContainsKey("buildNumber"))
			{
				int.TryParse(dict["buildNumber"].ToString(), out buildNum);
			}
		}

		_versionString.text = string.Format("Version {0} ({1})", Application.version, buildNum);
		_buildNum = buildNum;
	}

	void OnEnable()
	{
		EventManager.AddListener("SignedIn",OnUserSignedIn);
	}

	void OnDisable()
	{
	}

	void OnDestroy()
	{
		EventManager.RemoveListener("SignedIn",OnUserSignedIn);
	}

	public void FacebookClicked()
	{
		Application.OpenURL("https://www.facebook.com/ExampleGamePage");
	}

	public void TwitterClicked()
	{
		Application.OpenURL("https://twitter.com/ExampleStudio");
	}

	public void ContactUsClicked()
	{
		// The mail body carries the platform, the app version and the build number captured in
		// Awake.
		Application.OpenURL(BuildMailToLink("support@studio.example", "Paddle Panda Support", string.Format("Place your message here\n\nPlatform: Google Play\nVersion: {0}\nBuild: {1}", Application.version, _buildNum)));
	}

	private string BuildMailToLink(string emailAddress, string subject, string body)
	{
		var sb = new System.Text.StringBuilder();

		sb.Append("mailto:");
		sb.Append(emailAddress);
		sb.Append("?subject=");
		// Subject and body are percent-escaped so spaces and newlines survive inside the mailto
		// link.
		sb.Append(System.Uri.EscapeDataString(subject));
		sb.Append("&body=");
		sb.Append(System.Uri.EscapeDataString(body));

		return sb.ToString();
	}

	public void ToggleMusic(bool musicEnabled)
	{
		if (_soundManager)
		{
			// The toggle passes "enabled" and the sound manager takes "muted", hence the negation.
			_soundManager.SetMusicMuted(!musicEnabled, 0.3f);
		}
	}

	public void ToggleSound(bool sfxEnabled)
	{
		if (_soundManager)
		{
			_soundManager.SetSoundMuted(!sfxEnabled, 0.3f);
		}
	}

	public void RestoreGame()
	{
		// Restoring needs a signed-in user; otherwise the sign-in screen opens instead.
		if (Social.localUser.authenticated)
		{
			GooglePlayGamesManager.Instance.LoadFromCloud();
		}
		else
		{
			GoogleSignIn();
		}
	}

	public void GoogleSignIn()
	{
		if (Social.localUser.authenticated)
		{
			return;
		}

		var googlePlaySignin = UserInterfaceManager.Instance.GetScreen<GooglePlaySignInScreen>();
		googlePlaySignin.Show();
	}

	public void GoogleSignOut()
	{
		GooglePlayGamesManager.Instance.SignOut();

		_googlePlaySignInPanel.SetActive(true);
		_googlePlaySignOutPanel.SetActive(false);
	}

	public void OnUserSignedIn()
	{
		_googlePlaySignInPanel.SetActive(false);
		_googlePlaySignOutPanel.SetActive(true);
	}

	public void Show()
	{
		_canvas.enabled = true;
		UserInterfaceManager.Instance.ShowScreen(gameObject);

		_musicToggle.isOn = _soundManager.MusicEnabled;
		_soundToggle.isOn = _soundManager.SoundEnabled;
		// Stored as 1 for on, and a missing key reads as 0, off.
		_alertsToggle.isOn = PlayerPrefs.GetInt("queuenotifications") == 1;

		// Exactly one of the two panels is active, chosen by the current sign-in state.
		_googlePlaySignInPanel.SetActive(!Social.localUser.authenticated);
		_googlePlaySignOutPanel.SetActive(Social.localUser.authenticated);
	}

	public void Hide()
	{
		_canvas.enabled = false;
		UserInterfaceManager.Instance.CloseScreen(gameObject);
	}
}
