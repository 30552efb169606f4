/*
 * High-score popup. NewTop plays a sound, shows and registers the screen, and rolls the label up
 * to the current score. StartScreen hides and deactivates it. The close button hides the canvas,
 * unregisters the screen and asks GameManager for the end screen.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SELSALIO
{
    public class NewHighScoreScreen : MonoBehaviour
    {
        public TextMeshProUGUI highScoreLabel;
        private Canvas _canvas;

        void Start()
        {
            _canvas = GetComponent<Canvas>();
            // The canvas stays hidden until NewTop shows it.
            _canvas.enabled = false;
        }

        /// <summary>
        /// Listeners are added once and removed on destroy, so the screen hears NewTop while
        /// OnStartScreen has it deactivated.
        /// </summary>
        void Awake()
        {
            EventManager.AddListener("NewTop", OnNewTop);
            EventManager.AddListener("StartScreen", OnStartScreen);
        }

        void OnDisable()
        {
        }

        void OnDestroy()
        {
            EventManager.RemoveListener("NewTop", OnNewTop);
            EventManager.RemoveListener("StartScreen", OnStartScreen);
        }

        private void OnStartScreen()
        {
            _canvas.enabled = false;
            gameObject.SetActive(false);
        }

        private void OnNewTop()
        {
            SoundManager sm = FindObjectOfType<SoundManager>();
            sm.PlaySound("NEW_TOP");

            gameObject.SetActive(true);
            _canvas.enabled = true;
            UserInterfaceManager.Instance.ShowScreen(gameObject);

            // The score is floored first, so 250.7 rolls up to 250.
            StartCoroutine(RollText(highScoreLabel, Mathf.FloorToInt(GameManager.Instance.currentScore)));
        }

        private IEnumerator RollText(TextMeshProUGUI text, int targetValue)
        {
            float t = 0f;

            while (t < 1f)
            {
                t += Time.deltaTime / 0.3f;
                // Counts from 0 to targetValue over about 0.3 seconds. Mathf.Lerp clamps t, so the
                // last frame shows exactly targetValue.
                var result = Mathf.Lerp(0, targetValue, t);
                text.SetText("{0}m", result);
                yield return null;
            }
        }

        public void ButtonPressedClose()
        {
            // Only the canvas is hidden here. The object stays active until the next StartScreen
            // event.
            _canvas.enabled = false;
            UserInterfaceManager.Instance.CloseScreen(gameObject);
            GameManager.Instance.EndScreen();
        }
    }
}
