using UnityEngine;

namespace Com.LorraRel.HitGun
{
    /// <summary>
    /// Health for anything that can be shot: MakeAlive fills health from healthPool, TakeDamage
    /// takes the damage off and calls Die once health runs out.
    /// </summary>
    public class LivingBase : MonoBehaviour
    {
        public float healthPool = 10f;
        public float health;
        public bool isAlive;

        public virtual void MakeAlive()
        {
            health = healthPool;
            isAlive = true;
        }

        public virtual void TakeDamage(float damageAmount, bool wasPerfect = false)
        {
            health -= damageAmount;
            if (health <= 0f)
            {
                Die(wasPerfect);
            }
        }

        protected virtual void Die(bool wasPerfect)
        {
            isAlive = false;
        }
    }
}
