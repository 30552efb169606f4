/*
 * Runs the lucky-dip prize screen. Show enables it and draws the coin total and buy button. Each
 * purchase asks LuckyDipManager for a Prize, stores it, and clears the previous prize model.
 * UpdateLuckyDipCallback then builds the stored prize's model under prizeRoot, on the UI layer,
 * with new-or-duplicate text and sound. ButtonPlay equips the prize through CharacterManager and
 * queues a level load.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SELSALIO
{
    public class LuckyDipScreen : MonoBehaviour
    {             
		public TextMeshProUGUI currentCoin;
		public Transform prizeRoot;
		public Button buyButton;
		public FancyText _tryAgainText;
		public FancyText _newPrizeText;
		public FancyText _prizeName;

        private Canvas _canvas;
		private Prize _lastPrize;
		/// <summary>
		/// The value 0 means no purchase has happened since Show; 1 means one has.
		/// </summary>
		private int state = 0;

        // Use this for initialization
        void Start ()
        {
            _canvas = GetComponent<Canvas>();
            // The screen deactivates itself on Start, and Show activates it.
            gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update ()
        {
        }

        public void Show()
        {
			state = 0;

            _canvas.enabled = true;
            gameObject.SetActive(true);
            UserInterfaceManager.Instance.ShowScreen(gameObject);
			this.UpdateCoin();
        }

        public void Hide()
        {
            _canvas.enabled = false;
            gameObject.SetActive(false);
            UserInterfaceManager.Instance.CloseScreen(gameObject);
        }

		public void ButtonBuyLuckyDip()
		{
			// Repeat purchases also fire Restart, so the animation plays again from a prize
			// already on display.
			if (state == 1)
			{
				GetComponent<Animator>().SetTrigger("Collect");
				GetComponent<Animator>().SetTrigger("Restart");
			}
			else
			{
				state = 1;
				GetComponent<Animator>().SetTrigger("Collect");
			}

			LuckyDipManager luckyDipManager = FindObjectOfType<LuckyDipManager>();
			// The new prize is kept for UpdateLuckyDipCallback and ButtonPlay, which both index
			// CharacterManager's lists with it.
			_lastPrize = luckyDipManager.CollectLuckyDip();
			this.UpdateCoin();

			// Removes the previous prize's model so that only the next one built appears.
			foreach (Transform t in prizeRoot)
			{
				GameObject.Destroy(t.gameObject);
			}
		}

		public void UpdateLuckyDipCallback()
		{
			CharacterManager characterManager = FindObjectOfType<CharacterManager>();

			// A character prize indexes _characterData. Any other type indexes _tubeData.
			if (_lastPrize.type == (int)Catapult.Prizes.Character)
			{
				CharacterData prize = characterManager._characterData[_lastPrize.index];
				GameObject o = GameObject.Instantiate(prize.GameModel);
				// Moves the model and all of its descendants onto the "UI" layer.
				SetLayerRecursively(o, LayerMask.NameToLayer("UI"));
				// Passing false keeps the prefab's local position, rotation and scale relative to
				// prizeRoot.
				o.transform.SetParent(prizeRoot, false);
				if (_prizeName)
				{
					_prizeName.Text = prize.Name;
				}
			}
			else
			{
				TubeData prize = characterManager._tubeData[_lastPrize.index];
				GameObject o = GameObject.Instantiate(prize.GameModel);
				SetLayerRecursively(o, LayerMask.NameToLayer("UI"));
				// Tube prizes share a model and differ by the material set on its first child
				// Renderer.
				o.GetComponentInChildren<Renderer>().material = prize.Material;
				o.transform.SetParent(prizeRoot, false);
				if (_prizeName)
				{
					_prizeName.Text = prize.Name;
				}
			}

			// Exactly one of the two messages shows, chosen by whether the prize is new.
			this._tryAgainText.gameObject.SetActive(!_lastPrize.isNew);
			this._newPrizeText.gameObject.SetActive(_lastPrize.isNew);

			SoundManager soundmanager = FindObjectOfType<SoundManager>();
			soundmanager.PlaySound(_lastPrize.isNew ? "NEW_ITEM_UNLOCKED" : "DUPLICATE_ITEM_UNLOCKED", 1f, 1f);
		}

		void SetLayerRecursively(GameObject obj, int layer)
		{
			obj.layer = layer;

			foreach (Transform child in obj.transform)
			{
				SetLayerRecursively(child.gameObject, layer);
			}
		}

		public void ButtonBack()
		{
			GameOverScreen gameOverScreen = UserInterfaceManager.Instance.GetScreen<GameOverScreen>();
			gameOverScreen.GetComponent<Canvas>().enabled = true;
			this.Hide();
		}

		public void ButtonPlay()
		{
			CharacterManager characterManager = FindObjectOfType<CharacterManager>();

			if (_lastPrize.type == (int)Catapult.Prizes.Character)
			{
				// Only the in-memory index changes here; nothing in this method writes it to
				// PlayerPrefs.
				characterManager.CurrentCharacterIndex = _lastPrize.index;
			}
			else
			{
				characterManager.CurrentTubeIndex = _lastPrize.index;
			}

			GameManager.Instance.QueueLoadLevel();

			this.Hide();
		}

		void UpdateCoin()
		{
			this.currentCoin.text = string.Format("{0} <sprite=5>", GameManager.Instance.coin);

			LuckyDipManager luckyDipManager = FindObjectOfType<LuckyDipManager>();

			// Below the cost, buying is disabled and the game-over lucky-dip ribbon is hidden too.
			if (GameManager.Instance.coin < luckyDipManager.Cost())
			{
				this.buyButton.interactable = false;
				this.buyButton.GetComponentInChildren<TextMeshProUGUI>().text = "100 <sprite=6>";
				GameOverScreen gameOverScreen = UserInterfaceManager.Instance.GetScreen<GameOverScreen>();
				gameOverScreen.luckyDipButton.gameObject.SetActive(false);
			}
			else
			{
				this.buyButton.interactable = true;
				this.buyButton.GetComponentInChildren<TextMeshProUGUI>().text = "100 <sprite=5>";
			}
		}
    }
}
