/*
 * Builds the end-of-run screen as a list of action ribbons, which the list then reveals one by one
 * with a sound. On "EndScreen" the screen hides every ribbon and then decides which to offer: a
 * rewarded ad on a run-count schedule, a rate-us prompt, a free gift or a countdown to the next
 * one, and a lucky dip or progress toward one. It keeps counters across runs to space out ad and
 * rate-us offers. A finished ad grants coins and refreshes the gift and lucky-dip displays through
 * UpdateActionItems. The gift and lucky-dip buttons hide this canvas while their own screens are
 * open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using TMPro;


namespace SELSALIO
{
	public class GameOverScreen : MonoBehaviour 
	{
        public GameObject buttonPane;
        public GameObject shareButton;
		public GameObject rewardedAdButton;
		public GameObject rateUsButton;
		public GameObject giftButton;
		public GameObject nextGiftButton;
		public GameObject luckyDipButton;
		public GameObject luckyDipAvailablePane;
		public GameObject luckyDipUnavailablePane;
		public FancyText giftTimer;
		public FancyText nextLuckyDipProgress;
		public TextMeshProUGUI adReward;
		public GameObject coinExplosionEffect;

        private Canvas _canvas;
		/// <summary>
		/// Runs counted since the last ad offer, compared against the current gap below.
		/// </summary>
		private int _dashesSinceLastAdNotification;
		/// <summary>
		/// The gap before the next ad offer. It starts at 0, so the first eligible end screen
		/// offers an ad if one is ready. It grows after ignored offers and resets after a watched
		/// one.
		/// </summary>
		private int _dashesTilNextAdNotification;
		private bool _adNotificationPresented;
		private bool _didWatchAd;
		/// <summary>
		/// A value of 0 means rate-us was never offered. Otherwise it counts end screens since the
		/// last offer.
		/// </summary>
		private int _dashesSinceRateUsNowNotification;
		SoundManager _soundmanager;

		// Use this for initialization
        void Start ()
        {
            _canvas = GetComponent<Canvas>();
			this._dashesSinceLastAdNotification = 0;
			this.giftButton.SetActive(false);
			_soundmanager = FindObjectOfType<SoundManager>();
        }

		void OnEnable ()
		{
			EventManager.AddListener("EndScreen", OnEndScreen);
			EventManager.AddListener("StartScreen", OnStartScreen);
			EventManager.AddListener("LogoScreen", OnLogoScreen);
		}

		void OnDisable ()
		{

		}
		
		void OnDestroy()
		{
			EventManager.RemoveListener("EndScreen", OnEndScreen);
			EventManager.RemoveListener("StartScreen", OnStartScreen);
			EventManager.RemoveListener("LogoScreen", OnLogoScreen);
		}

		void OnLogoScreen()
		{
			// An offered but unwatched ad widens the gap by one run, capped at 5.
			if (this._adNotificationPresented && !this._didWatchAd)
			{
				this._dashesTilNextAdNotification = Mathf.Min(5, this._dashesTilNextAdNotification + 1);
			}
            _canvas.enabled = false;
            UserInterfaceManager.Instance.CloseScreen(gameObject);
		}

		void OnStartScreen()
		{
		}

        void OnEndScreen()
        {
			// Per-run flags are cleared before this run's offers are chosen.
			this._didWatchAd = false;
			this._adNotificationPresented = false;
            _canvas.enabled = true;
            UserInterfaceManager.Instance.ShowScreen(gameObject);

			GiftManager giftManager = FindObjectOfType<GiftManager>();
			GameManager gameManager = FindObjectOfType<GameManager>();
			LuckyDipManager luckyDipManager = FindObjectOfType<LuckyDipManager>();
			InventoryManager inventoryManager = FindObjectOfType<InventoryManager>();


			// All optional ribbons start hidden; only those added to actionItems below are shown
			// again.
			this.rewardedAdButton.GetComponent<Button>().interactable = true;
			this.rewardedAdButton.SetActive(false);
			this.rateUsButton.SetActive(false);
			this.giftButton.SetActive(false);
			this.nextGiftButton.SetActive(false);
			this.luckyDipButton.SetActive(false);
			this.buttonPane.SetActive(false);

			// Players with fewer than 4 unlocked items get no ad offer and always see the gift
			// countdown.
			bool is_first_time = (inventoryManager.ItemUnlockedCount() < 4);


            this.shareButton.GetComponent<Button>().interactable = GameManager.Instance._everyplayCanRecord;

			List<GameObject> actionItems = new List<GameObject>();
			if (!is_first_time)
			{
			// Runs are counted only while waiting. Reaching the gap offers an ad only if a video
			// is ready; otherwise the counter stays put and the check repeats next run.
			if (this._dashesSinceLastAdNotification >= this._dashesTilNextAdNotification)
			{
				if (Advertisement.IsReady("rewardedVideo"))
				{
					this._adNotificationPresented = true;
					this._dashesSinceLastAdNotification = 0;
					actionItems.Add(this.rewardedAdButton);
				}
			} 
			else
			{
				this._dashesSinceLastAdNotification+=1;
			}
			}

			// Rate-us never appears alongside an ad offer and stops once the "rateus" pref has
			// been set by pressing it.
			if (!actionItems.Contains(rewardedAdButton) &&
				PlayerPrefs.GetInt("rateus", 0) == 0)
			{
				if (inventoryManager.ItemUnlockedCount() > 4)
				{
					// Setting the counter to 1 is followed at once by the increment below, making
					// it 2. Later end screens reach 6 four screens later, so rate-us returns on
					// every fifth eligible end screen.
					if (this._dashesSinceRateUsNowNotification == 0 || this._dashesSinceRateUsNowNotification > 5)
					{
						actionItems.Add(this.rateUsButton);
						this._dashesSinceRateUsNowNotification = 1;
					}
				}
			}

			if (this._dashesSinceRateUsNowNotification > 0)
			{
				this._dashesSinceRateUsNowNotification += 1;
			}

			int mins_to_wait = giftManager.MinutesUntilNextGift();
			if (mins_to_wait <= 0)
			{
				actionItems.Add(giftButton);
			}
			else
			{
				// The countdown ribbon is offered on about half of non-first-time runs, since
				// Range(0,100) yields 0 to 99.
				if (is_first_time || Random.Range(0, 100) >= 50)
				{
					actionItems.Add(nextGiftButton);
					string text = I2.Loc.ScriptLocalization.Get("free_gift_in").ToUpper();
					// Minutes split into hours and minutes, so 135 shows as 2 and 15.
					giftTimer.SetText(text, mins_to_wait / 60, (mins_to_wait % 60), "<sprite=3>");
				}
			}

			// An affordable lucky dip is always offered. Otherwise a disabled ribbon showing the
			// coins still needed appears when the roll is 0 to 80, which is 81 of 100 outcomes.
			if (gameManager.coin >= luckyDipManager.Cost())
			{
				actionItems.Add(luckyDipButton);
				luckyDipButton.GetComponent<Button>().interactable = true;
				luckyDipUnavailablePane.SetActive(false);
				luckyDipAvailablePane.SetActive(true);
			}
			else if (Random.Range(0, 100) <= 80)
			{
				actionItems.Add(luckyDipButton);
				luckyDipUnavailablePane.SetActive(true);
				luckyDipAvailablePane.SetActive(false);
				luckyDipButton.GetComponent<Button>().interactable = false;
				string text = I2.Loc.ScriptLocalization.Get("prize_progress").ToUpper();
				nextLuckyDipProgress.SetText(text, luckyDipManager.Cost() - gameManager.coin, "<sprite=6>");
			}



			// The button pane is added last, so it always appears and is revealed after the
			// offers.
			actionItems.Add(buttonPane);
			foreach (GameObject g in actionItems)
			{
				g.SetActive(true);
			}
            // Objects are activated first; the coroutine then plays each Reveal animation 0.2
            // seconds apart.
            StartCoroutine(RevealActions(actionItems));
        }

		/// <summary>
		/// Refreshes the gift countdown and lucky-dip panes for the current coin total without
		/// changing which ribbons are shown.
		/// </summary>
		public void UpdateActionItems()
		{
			GiftManager giftManager = FindObjectOfType<GiftManager>();
			GameManager gameManager = FindObjectOfType<GameManager>();
			LuckyDipManager luckyDipManager = FindObjectOfType<LuckyDipManager>();

			int mins_to_wait = giftManager.MinutesUntilNextGift();
			if (mins_to_wait <= 0)
			{
			}
			else
			{
				string text = I2.Loc.ScriptLocalization.Get("free_gift_in").ToUpper();
				giftTimer.SetText(text, mins_to_wait / 60, (mins_to_wait % 60), "<sprite=3>");
			}

			if (gameManager.coin >= luckyDipManager.Cost())
			{
				luckyDipUnavailablePane.SetActive(false);
				luckyDipAvailablePane.SetActive(true);
				luckyDipButton.GetComponent<Button>().interactable = true;
			}
			else 
			{
				luckyDipUnavailablePane.SetActive(true);
				luckyDipAvailablePane.SetActive(false);
				string text = I2.Loc.ScriptLocalization.Get("prize_progress").ToUpper();
				nextLuckyDipProgress.SetText(text, luckyDipManager.Cost() - gameManager.coin, "<sprite=6>");
			}
		}

		/// <summary>
		/// Unity accepts this generic enumerator as a coroutine because it is also an IEnumerator.
		/// </summary>
		IEnumerator<WaitForSeconds> RevealActions(List<GameObject> actionItems)
		{
			foreach (GameObject a in actionItems)
			{
				a.SetActive(true);
				a.GetComponent<Animator>().SetTrigger("Reveal");
				_soundmanager.PlaySound("RIBBON_SLIDE", 1f, 1f);
				yield return new WaitForSeconds(0.2f);
			}
		}

		public void ButtonPressedSettings()
        {
            SettingsScreen screen = UserInterfaceManager.Instance.GetScreen<SettingsScreen>();
            screen.Show();
        }
        
        public void ButtonPressedShare()
        {
            if(Everyplay.IsRecordingSupported())
            {
                Everyplay.SetMetadata( "distance", GameManager.Instance.currentScore);
                Everyplay.ShowSharingModal();
            }
        }

        public void ButtonPressedRestart()
        {
            GameManager.Instance.QueueLoadLevel();
        }

        public void ButtonPressedLeaderboards()
        {
            if (Social.localUser.authenticated)
                Social.ShowLeaderboardUI();
            else
            {
                GooglePlaySignInScreen screen = UserInterfaceManager.Instance.GetScreen<GooglePlaySignInScreen>();
                screen.Show();
            }
        }

		public void ButtonPressedRateUsNow()
		{
			PlayerPrefs.SetInt("rateus", 1);
			PlayerPrefs.Save();
			Application.OpenURL("market://details?id=com.ixsavia.panda");
		}

		public void ButtonPressedFreeGift()
		{
			// The canvas is hidden while the gift screen is open, and this ribbon becomes the
			// countdown one.
			this._canvas.enabled = false;
			FreeGiftScreen screen = UserInterfaceManager.Instance.GetScreen<FreeGiftScreen>();
			screen.Show();

			this.giftButton.SetActive(false);
			this.nextGiftButton.SetActive(true);
			List<GameObject> action = new List<GameObject>();
			action.Add(this.nextGiftButton);
			StartCoroutine(RevealActions(action));
		}

		public void ButtonPressedLuckyDip()
		{
			// Only the canvas is hidden; LuckyDipScreen's back button re-enables it.
			this._canvas.enabled = false;
			LuckyDipScreen screen = UserInterfaceManager.Instance.GetScreen<LuckyDipScreen>();
			screen.Show();
		}

		public void ButtonPressedWatchAd()
		{
			string event_name = "RewardedVideo";
			// Records the tap as an analytics event before the video plays, whatever its result.
			Analytics.CustomEvent(event_name, new Dictionary<string, object>
			{
				{ "adsWatched", 1 },
			});

			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;
			Advertisement.Show("rewardedVideo", options);
		}

		void HandleShowResult (ShowResult result)
		{
			switch (result)
			{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");

				GameObject effect = GameObject.Instantiate(coinExplosionEffect);
				// Places the effect one unit toward the viewer from this screen's origin, and
				// removes it after 5 seconds.
				effect.transform.position = this.transform.position - this.transform.forward;
				GameObject.Destroy(effect, 5);

				int coinReward = CalculateCoinReward();

				GameManager.Instance.AddCoin(coinReward);

				this.rewardedAdButton.GetComponent<Animator>().SetTrigger("RewardCollected");
				this.adReward.text = string.Format("{0} <sprite=4> EARNED", coinReward);
				// The reward can be taken once per end screen because the button is disabled here.
				this.rewardedAdButton.GetComponent<Button>().interactable = false;

				this.UpdateActionItems();

				this._didWatchAd = true;
				// Zeroing both counters means the next ad is offered on the next eligible end
				// screen.
				this._dashesTilNextAdNotification = 0;
				this._dashesSinceLastAdNotification = 0;

				// Marks that the first-ad bonus has been used, for CalculateCoinReward.
				PlayerPrefs.SetInt("HasWatchedAd", 1);
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
                break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
                break;
			}
		}

		/// <summary>
		/// The first ad ever watched pays 40. After that a uniform roll pays 20 up to 0.6, 30 up to
		/// 0.9, and otherwise 40; a roll of 0.75, for example, pays 30.
		/// </summary>
		private int CalculateCoinReward()
		{
			bool hasWatchedAd = PlayerPrefs.GetInt("HasWatchedAd", 0) > 0;
			if (!hasWatchedAd)
				return 40;

			float prob = Random.value;
			if (prob <= 0.6f)
				return 20;
			if (prob <= 0.9f)
				return 30;
			return 40;
		}
    }
}
