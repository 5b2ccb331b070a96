/*
 * A gun holder used as a regular enemy: each hit adds score, and death deactivates its colliders,
 * drops one cash pickup only on a perfect kill, switches the animator state and reports to the
 * game manager. OnDeathAnim destroys the object.
 */
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class Enemy : GunHolder
    {
        public override void TakeDamage(float damageAmount, bool wasPerfect = false)
        {
            GameManager.Instance.AddScore(wasPerfect);
            base.TakeDamage(damageAmount, wasPerfect);
        }

        protected override void Die(bool wasPerfect)
        {
            _thisColliders.SetActive(false);
            base.Die(wasPerfect);
            if (wasPerfect)
            {
                GameManager.Instance.DropCash(transform.position);
            }
            _thisAnimator.SetBool("isAlive", isAlive);
            GameManager.Instance.OnEnemyDeath();
        }

        public void OnDeathAnim()
        {
            Destroy(gameObject);
        }
    }
}
