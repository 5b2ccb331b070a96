/*
 * A projectile that a Gun sets up with Setup and fires with Shoot. A coroutine moves it each frame
 * and raycasts along its path for targets, and the first valid hit damages the target and destroys
 * the bullet. Every destruction path goes through the private Destroy, which reports back to the
 * gun through OnBulletDestroy so the gun can count its volley down. Bullets from player guns also
 * destroy themselves after a timeout; other bullets end only when they hit.
 */
using UnityEngine;
using System.Collections;

namespace Com.LorraRel.HitGun
{
    public class Bullet : MonoBehaviour
    {
        private float _damageAmount;
        private float _speed;
        [SerializeField]
        private ParticleSystem _destroyParticles = null;
        [SerializeField]
        private GameObject _model = null;
        [HideInInspector]
        private Gun _gun = null;
        [SerializeField]
        private GameObject _trailObject = null;
        [SerializeField]
        private TrailRenderer _trailRenderer = null;
        [SerializeField]
        private LayerMask _collideWith;
        /// <summary>
        /// Together with _wasDestroyed, this lets OnTriggerEnterRaycast damage at most one target
        /// per bullet.
        /// </summary>
        private bool _enemyHited = false;
        private bool _wasDestroyed = false;
        private float _shootTime = 0;

        public void Setup(Gun gun, float damageAmount, float speed)
        {
            _gun = gun;
            _damageAmount = damageAmount;
            _speed = speed;
        }

        public float GetDamage()
        {
            return _damageAmount;
        }

        public void Shoot(Vector3 shootPosition, Vector3 shootDirection, float maxDistance)
        {
            EnableFX(true);
            _model.SetActive(true);
            _enemyHited = false;
            _wasDestroyed = false;
            StartCoroutine(ShootCoroutine(shootPosition, shootDirection));
            if (_gun.playerOwned)
            {
                // Timeout is the travel time over maxDistance; for example, maxDistance 30 at
                // speed 20 gives 1.5 seconds.
                float destoryTime = maxDistance / _speed;
                StartCoroutine(InvokeDestroy(destoryTime));
            }
        }

        private IEnumerator InvokeDestroy(float destroyTime)
        {
            yield return new WaitForSeconds(destroyTime);
            Destroy();
        }

        private IEnumerator ShootCoroutine(Vector3 shootPosition, Vector3 shootDirection)
        {
            transform.position = shootPosition;
            transform.forward = shootDirection;
            _shootTime = Time.time;
            // The coroutine also stops when Destroy removes the GameObject, because coroutines end
            // with their object.
            while (!_enemyHited || !_wasDestroyed)
            {
                Move();
                // The ray always starts at the launch point and grows with elapsed time, so it
                // covers the whole path flown so far; at speed 20 after 0.5 seconds it is 10 units
                // long. A target passed between frames is still found.
                float distance = _speed * (Time.time - _shootTime);
                RaycastHit hit;
                if (Physics.Raycast(shootPosition, transform.forward, out hit, distance, _collideWith))
                {
                    if (hit.collider)
                    {
                        OnTriggerEnterRaycast(hit.collider, hit.point);
                    }
                }
                yield return null;
            }
        }

        public void EnableFX(bool enable)
        {
            _trailObject.SetActive(enable);
        }

        private void Move()
        {
            transform.Translate(transform.forward * _speed * Time.deltaTime, Space.World);
        }

        private void OnTriggerEnterRaycast(Collider other, Vector3 collisionPoint)
        {
            // The ray keeps finding the same collider on later frames, so this guard stops
            // repeated damage after the first hit.
            if (_enemyHited || _wasDestroyed)
            {
                return;
            }
            LivingBase living = other.GetComponentInParent<LivingBase>();
            // Ignores anything without a LivingBase above the collider, the gun's own owner, and
            // targets that are already dead.
            if (living == null || living == _gun.owner || !living.isAlive)
            {
                return;
            }
            // A hit on a collider tagged "Perfect" is a perfect shot; it is reported to the game
            // manager and passed on to TakeDamage.
            bool wasPerfect = other.tag == "Perfect";
            if (wasPerfect)
            {
                GameManager.Instance.OnPerfectShot();
            }
            _enemyHited = true;
            _gun.owner.hasHitedEnemy = true;
            living.TakeDamage(_damageAmount, wasPerfect);
            // The impact point is passed on so the destroy particles appear where the bullet hit.
            Destroy(collisionPoint);
        }

        public void SetScale(float scale)
        {
            transform.localScale = new Vector3(scale, scale, scale);
            if(_trailRenderer)
            {
                // The trail width is a tenth of the bullet scale; scale 0.5 gives 0.05.
                _trailRenderer.endWidth = scale / 10;
                _trailRenderer.startWidth = scale / 10;
            }
        }

        /// <summary>
        /// This overload takes an optional point, so the calls below with an Object argument still
        /// go to UnityEngine.Object.Destroy.
        /// </summary>
        private void Destroy(Vector3? collisionPoint = null)
        {
            _wasDestroyed = true;
            _model.SetActive(false);
            // The gun decrements its active bullet count here, once per call.
            _gun.OnBulletDestroy();
            if (_destroyParticles)
            {
                // The particles are unparented so they outlive the bullet, then destroyed after
                // their main duration.
                _destroyParticles.transform.parent = null;
                if(collisionPoint != null)
                {
                    _destroyParticles.transform.position = (Vector3)collisionPoint;
                }
                _destroyParticles.Play();
                Destroy(_destroyParticles.gameObject, _destroyParticles.main.duration);
            }
            Destroy(gameObject);
        }
    }
}
