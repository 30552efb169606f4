/*
 * Pooled pickup that, when collected, disables itself and destroys its object instead of returning
 * it to the pool. OnSpawn re-enables it.
 */
using UnityEngine;

namespace SELSALIO
{
    public class PresentController : Collectable
    {
        void Start()
        {
            _onCollectedEvent += CollectPresent;
        }

        private void CollectPresent()
        {
            enabled = false;
            Destroy(gameObject);
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            enabled = true;
        }
    }
}
