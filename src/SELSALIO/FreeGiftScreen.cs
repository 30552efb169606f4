/*
 * Runs the free gift popup. Show opens it and offers the reminder button only when GiftManager
 * reminders are off. The first CollectGift call claims the gift and fills in the amount and the
 * time until the next one, and a second call closes the popup. Hide also refreshes the
 * GameOverScreen and re-enables its canvas.
 */
using I2.Loc;
using UnityEngine;

namespace SELSALIO
{
    public class FreeGiftScreen : MonoBehaviour 
    {
        public FancyText timeRemaining;
        public FancyText giftAmountText;
        public AudioClip collectGiftSound;
        public GameObject reminderButton;

        private Canvas _canvas;
        private bool _collected;

        // Use this for initialization
        void Start () 
        {
            _canvas = GetComponent<Canvas>();
            // The screen starts inactive, and Show reactivates it.
            gameObject.SetActive(false);
        }

        void Update ()
        {
        }

        public void Show()
        {
            GiftManager giftManager = FindObjectOfType<GiftManager>();
            reminderButton.SetActive(!giftManager.IsRemindersEnabled());

            _canvas.enabled = true;
            UserInterfaceManager.Instance.ShowScreen(gameObject);
            gameObject.SetActive(true);
            // Reset on every Show, so each visit allows one collection.
            _collected = false;
        }

        public void Hide()
        {
            _canvas.enabled = false;
            gameObject.SetActive(false);
            UserInterfaceManager.Instance.CloseScreen(gameObject);

            GameOverScreen gameOverScreen = UserInterfaceManager.Instance.GetScreen<GameOverScreen>();
            gameOverScreen.UpdateActionItems();
            Canvas gameOverCanvas = gameOverScreen.GetComponent<Canvas>();
            gameOverCanvas.enabled = true;
        }

        public void ButtonReminders()
        {
            reminderButton.SetActive(false);
            GiftManager giftManager = FindObjectOfType<GiftManager>();
            giftManager.SetRemindersEnabled(true);
        }

        public void CollectGift()
        {
            if (!_collected)
            {
                _collected = true;
                GetComponent<AudioSource>().PlayOneShot(collectGiftSound);

                GiftManager giftManager = FindObjectOfType<GiftManager>();
                int collectGift = giftManager.CollectGift();
                giftAmountText.Text = string.Format(ScriptLocalization.Get("gift_amount"), collectGift, "<sprite=4>");

                int minutesRemaining = giftManager.MinutesUntilNextGift();
                string freeGiftIn = ScriptLocalization.Get("free_gift_in").ToUpper();
                // Splits the minutes into hours and leftover minutes, so 135 becomes 2 and 15.
                // These are passed with a sprite tag as format arguments to the localized string.
                timeRemaining.SetText(freeGiftIn, minutesRemaining / 60, minutesRemaining % 60, "<sprite=3>");

                GetComponent<Animator>().SetTrigger("Collect");
            }
            else
            {
                // A press after collecting closes the popup.
                Hide();
            }
        }	
    }
}
