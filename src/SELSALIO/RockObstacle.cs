/*
 * On contact with the player, disables itself so Update stops repeating the handler, counts the
 * hit, spawns smoke half a unit along negative z from the impact point, reports the impact to the
 * player and kills it.
 */
using UnityEngine;

namespace SELSALIO
{
    public class RockObstacle : Obstacle
    {
        public Transform _smokePuff;

        void Start()
        {
            onCollidedEvent += CollideWithPlayer;
        }

        private void CollideWithPlayer()
        {
            enabled = false;

            GameDataManager.Instance.RocksHit++;

            Transform p = Instantiate(_smokePuff);
            p.position = _impactPosition + Vector3.back * 0.5f;

            PlayerController player = FindObjectOfType<PlayerController>();
            player.HandleCollisionAt(_impactPosition);

            GameManager.Instance.KillPlayer();
        }
    }
}
