/*
 * Pooled coin pickup. On collection it disables itself, so the base Update fires only once, then
 * adds one coin to the game and to the earned-coins count and triggers the Collect animation.
 * Unlike the carrot, it grants no time and does not fly anywhere.
 */
using System.Collections;
using UnityEngine;

namespace SELSALIO
{
    public class CoinController : Collectable
    {
        public float bonusTimeAmount = 3f;
        
        private Transform _targetTransform;

        void Start()
        {
            _onCollectedEvent += CollectCoin;
        }
        
        void CollectCoin()
        {
            enabled = false;
            GameManager.Instance.AddCoin(1);
            GameDataManager.Instance.CoinsEarned++;
            GetComponent<Animator>().SetTrigger("Collect");
        }

        private IEnumerator CollectAnimate(Vector3 startPos)
        {
            float t = 0f;

            while (t < 1f)
            {
                t += Time.deltaTime / 0.3f;

                Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(null, _targetTransform.position);
                Vector3 screenPoint = new Vector3(screenPos.x, screenPos.y, 30f);
                

                Vector3 targetPos = Camera.main.ScreenToWorldPoint(screenPoint);
                Vector3 pos = Vector3.Lerp(startPos, targetPos, t * t);
                transform.position = pos;
                yield return null;
            }
        }

        private void DestroyCoin()
        {
            Despawn();
        }

        public override void OnSpawn()
        {
            // Re-enables the component that CollectCoin turned off, so a reused coin can be
            // collected again.
            base.OnSpawn();
            enabled = true;
        }
    }
}
