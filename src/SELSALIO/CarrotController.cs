/*
 * Pooled carrot pickup. On collection during play it adds bonusTimeAmount to the game timer,
 * counts a consumed item, triggers the collect animation and sound, and flies toward the HUD timer
 * text. Disabling the component first stops the base Update from calling the handler again.
 */
using UnityEngine;

namespace SELSALIO
{
    public class CarrotController : Collectable
    {
        public float bonusTimeAmount = 3f;
        
        private Transform _targetTransform;
        private Camera _uiCamera;
        private SoundManager _sndmgr;
 
        void Start()
        {
            _uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            _onCollectedEvent += CollectCarrot;
            _sndmgr = FindObjectOfType<SoundManager>();
        }

        void OnEnable()
        {
        }

        void OnDestroy ()
        {
        }

        void OnEndScreen()
        {
        }

        void CollectCarrot()
        {
            enabled = false;

            // Outside play the carrot is only disabled: it grants no time, runs no animation and
            // plays no sound.
            if (!GameManager.Instance.IsPlaying) return;

            GameManager.Instance.AddTime(bonusTimeAmount);

            // Move towards the target
            HudScreen hudScreen = UserInterfaceManager.Instance.GetScreen<HudScreen>();

            _targetTransform = hudScreen.timerText.transform;
            StartCoroutine(CollectAnimate(transform.position));

            GetComponent<Animator>().SetTrigger("Collect");
            _sndmgr.PlaySound("FOOD_COLLECTED", 0.4f, 1.5f);
            GameDataManager.Instance.PizzaConsumed++;
        }

        private System.Collections.IEnumerator CollectAnimate(Vector3 startPos)
        {
            // The screen target is taken once, through the UI camera. The world point is
            // recomputed every frame with the main camera at depth 30, so the flight follows
            // camera movement.
            Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(_uiCamera, _targetTransform.position);
            Vector3 screenPoint = new Vector3(screenPos.x, screenPos.y, 30f);

            yield return new WaitForSeconds(0.085f);
            
            float t = 0f;

            while (t < 1f)
            {
                // About 0.3 seconds; t squared makes it accelerate toward the timer.
                t += Time.deltaTime / 0.3f;
                Vector3 targetPos = Camera.main.ScreenToWorldPoint(screenPoint);
                Vector3 pos = Vector3.Lerp(startPos, targetPos, t * t);
                transform.position = pos;
                yield return null;
            }
        }

        private void DestroyFood()
        {
            Despawn();
        }

        public override void OnSpawn()
        {
            // Re-enables the component that CollectCarrot turned off, so a reused carrot can be
            // collected again.
            base.OnSpawn();
            enabled = true;
        }
    }
}
