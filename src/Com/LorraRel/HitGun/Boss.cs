/*
 * A gun holder acting as the boss: each hit adds score and refreshes the boss health display, and
 * death drops several cash pickups and reports the kill to the game manager and the hitlist.
 * Removing the object is left to OnDeathAnim, so the death animation can play first.
 */
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class Boss : GunHolder
    {
        public string bossName = null;
        [SerializeField]
        private int _cashAmount = 5;

        public override void TakeDamage(float damageAmount, bool wasPerfect = false)
        {
            GameManager.Instance.AddScore(wasPerfect);
            base.TakeDamage(damageAmount, wasPerfect);
            // This runs after the base call, so the display shows the health left after this hit.
            UIManager.Instance.bossDisplay.UpdateDisplay(healthPool, health, true);
        }

        protected override void Die(bool wasPerfect)
        {
            // Deactivating the colliders first stops later bullet raycasts from hitting the dying
            // boss.
            _thisColliders.SetActive(false);
            base.Die(wasPerfect);
            GameManager.Instance.boss = null;
            GameManager.Instance.OnBossDeath();
            HitlistManager.Instance.hitlistDisplay.OnBossExecuted(bossName);
            _thisAnimator.SetBool("isAlive", isAlive);
            // _cashAmount is the number of DropCash calls, not a value; the default of 5 spawns
            // five pickups at the boss position.
            for (int i = 0; i < _cashAmount; i++)
            {
                GameManager.Instance.DropCash(transform.position);
            }
        }

        public void OnDeathAnim()
        {
            Destroy(gameObject);
        }
    }
}
