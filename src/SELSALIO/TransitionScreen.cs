/*
 * Shows and hides a logo and a background by setting animator bools in response to global events.
 * LogoScreen activates the object, shows the logo and sets the background visible. StartScreen
 * keeps the logo and hides the background, and StartLevel hides the logo. DidHideGame is public
 * and not called here; it asks GameManager to load the level.
 */
using UnityEngine;

namespace SELSALIO
{
	public class TransitionScreen : MonoBehaviour 
	{
		public Animator backgroundAnimator;
	
		private Animator _logoAnimator;

		// Use this for initialization
		void Start () 
		{
			_logoAnimator = GetComponent<Animator>();
		}

		void OnEnable()
		{
			EventManager.AddListener("StartScreen", OnStartScreen);
			EventManager.AddListener("StartLevel", OnStartLevel);
			EventManager.AddListener("LogoScreen", OnLogoScreen);
		}

		void OnDisable()
		{

		}

		void OnDestroy()
		{
			EventManager.RemoveListener("StartScreen", OnStartScreen);
			EventManager.RemoveListener("StartLevel", OnStartLevel);
			EventManager.RemoveListener("LogoScreen", OnLogoScreen);
		}
	
		// Update is called once per frame
		void Update () 
		{
		}

		public void ForceHideSceen()
		{
			gameObject.SetActive(false);
		}

		public void ForceShowScreen()
		{
			gameObject.SetActive(true);
			_logoAnimator.SetBool("logoVisible", true);
			// A zero-length CrossFade jumps straight to the logo-in state without blending.
			_logoAnimator.CrossFade("TransitionLogoIn", 0);
		}

		private void OnLogoScreen()
		{
			// Enables the Animator before the object is shown and the bool is set.
			GetComponent<Animator>().enabled = true;
			gameObject.SetActive(true);
			_logoAnimator.SetBool("logoVisible", true);
			HideGame();
		}

		public void HideGame()
		{
			backgroundAnimator.SetBool("backgroundVisible", true);
		}

	
		public void DidHideGame()
		{			
			 GameManager.Instance.LoadLevel();
		}

		private void OnStartScreen()
		{
			_logoAnimator.SetBool("logoVisible", true);
			backgroundAnimator.SetBool("backgroundVisible", false);
		}

		private void OnStartLevel()
		{
			_logoAnimator.SetBool("logoVisible", false);
		}

		public void LogoDidAppear()
		{
		}
	}
}
