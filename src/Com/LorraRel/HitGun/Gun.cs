using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    /// <summary>
    /// Only player-owned guns get an aim line, and their bullets get a timeout and report shot
    /// completion.
    /// </summary>
    public class Gun : MonoBehaviour
    {
        public string gunName = null;
        public Transform mainBarrel = null;
        [SerializeField]
        private ParticleSystem _shootParticle = null;
        /// <summary>
        /// One shoot particle system per shot in a volley, so bursts can overlap; the original is
        /// the first entry.
        /// </summary>
        private List<ParticleSystem> _duplicateParticles = null;
        [SerializeField]
        private GameObject _bulletPrafeb = null;
        private Animator _thisAnimator = null;
        [SerializeField]
        private float _aimLength = 0;
        [SerializeField]
        private float _aimStartWidth = 0;
        [SerializeField]
        private float _aimEndWidth = 0;
        [SerializeField]
        private Color _aimStartColor;
        [SerializeField]
        private Color _aimEndColor;
        [SerializeField]
        private Material _aimMaterial = null;
        [SerializeField]
        private Material _aimTrailMaterial = null;
        [SerializeField]
        private float _rotationSpeed = 0;
        [HideInInspector]
        public GunHolder owner = null;
        [SerializeField]
        private GameObject _aim = null;
        [SerializeField]
        private bool _hasTrail = false;
        [SerializeField]
        private float _horizontalTorque = 0;
        [SerializeField]
        private float _bulletSpeed = 20;
        public float damageAmount = 0;
        public int shootCount = 1;
        [SerializeField]
        private float _shootInterval = 0.1f;
        private LineRenderer _aimRenderer = null;
        public bool unlockedByDefault = false;
        public PurchaseMethod purchaseType;
        public bool playerOwned = false;
        [SerializeField]
        private bool _isShotGun = false;
        [SerializeField]
        private bool _isRPG = false;
        private Vector3 _aimTrailStartPoint;
        private Vector3 _aimTrailCurrentPoint;
        [SerializeField]
        private float _bulletScale = 0;
        /// <summary>
        /// The bullet waiting in the barrel; it is null once fired, until the next load.
        /// </summary>
        private Bullet _bullet = null;
        /// <summary>
        /// Bullets of the current volley not yet destroyed; the count is reset in ShootCoroutine
        /// and decremented in OnBulletDestroy.
        /// </summary>
        [SerializeField]
        private int _activeBulletCount = 0;
        private Vector3[] _aimPoints = new Vector3[2];
        /// <summary>
        /// Each entry is a [barrel, tip] pair, recorded once per UpdateAimTrail call.
        /// </summary>
        private List<Vector3[]> _aimTrailPoints = new List<Vector3[]>();
        private Vector2 _aimTrailCircleCenter;
        /// <summary>
        /// Vector from the circle center (the owner's x and z) to the first aim tip; the trail
        /// angles are measured from it.
        /// </summary>
        private Vector2 _aimTrailCircleAngleOrigin;

        private void Awake()
        {
            _thisAnimator = GetComponent<Animator>();
            DuplicateParticles();
        }

        private void DuplicateParticles()
        {
            _duplicateParticles = new List<ParticleSystem>();
            _duplicateParticles.Add(_shootParticle);
            // The loop starts at 1 because the original is already in the list; shootCount 3 adds
            // two copies.
            for (int i = 1; i < shootCount; i++)
            {
                ParticleSystem pTemp = Instantiate(_shootParticle);
                pTemp.transform.position = _shootParticle.transform.position;
                pTemp.transform.parent = transform;
                _duplicateParticles.Add(pTemp);
            }
        }

        public void Setup(GunHolder owner)
        {
            this.owner = owner;
            owner.rotationSpeed = _rotationSpeed;
            // _aimRenderer exists only for player-owned guns, so the aim methods need the player's
            // gun.
            playerOwned = GameManager.Instance.player == owner;
            if (playerOwned)
            {
                SetupAimRenderer();
            }
        }

        private void LoadBullet()
        {
            // The new bullet sits at the barrel with its FX off, and takes damageAmount as it is
            // at load time.
            _bullet = Instantiate(_bulletPrafeb).GetComponent<Bullet>();
            _bullet.EnableFX(false);
            _bullet.SetScale(_bulletScale);
            _bullet.transform.parent = mainBarrel;
            _bullet.transform.localPosition = Vector3.zero;
            _bullet.transform.localRotation = Quaternion.identity;
            _bullet.Setup(this, damageAmount, _bulletSpeed);
        }

        public void SwitchHand(Vector3 scale, Transform hand)
        {
            transform.parent = hand;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = scale;
        }

        private void SetupAimRenderer()
        {
            _aimRenderer = _aim.AddComponent<LineRenderer>();
            _aimRenderer.positionCount = 0;
            _aimRenderer.material = _aimMaterial;
            _aimRenderer.startWidth = _aimStartWidth;
            _aimRenderer.endWidth = _aimEndWidth;
            _aimRenderer.startColor = _aimStartColor;
            _aimRenderer.endColor = _aimEndColor;
            _aimPoints[0] = mainBarrel.position;
        }

        public void Shoot(System.Action callBack = null)
        {
            if (playerOwned)
            {
                // ClearAim stops every coroutine on this gun, so it must run before the new
                // volley's coroutine starts.
                ClearAim();
            }
            StartCoroutine(ShootCoroutine(callBack));
        }

        private IEnumerator ShootCoroutine(System.Action callBack)
        {
            // The count is set to the full volley before any bullet is fired, so early bullet
            // destructions do not hit zero too soon.
            _activeBulletCount = shootCount;

            int shootNumber = shootCount;
            Vector3 targetPos = Vector3.zero;
            // The range target is the living boss first, then the living enemy, else the origin.
            // With the player 20 units from the boss, maxDistance is 30.
            if (GameManager.Instance.boss != null && GameManager.Instance.boss.isAlive)
            {
                targetPos = GameManager.Instance.boss.transform.position;
            }
            else if (GameManager.Instance.enemy != null && GameManager.Instance.enemy.isAlive)
            {
                targetPos = GameManager.Instance.enemy.transform.position;
            }
            float maxDistance = Vector3.Distance(GameManager.Instance.player.transform.position, targetPos) + 10;
            while (shootNumber > 0)
            {
                // A bullet preloaded while aiming is fired first; otherwise a new one is loaded.
                if (_bullet == null)
                {
                    LoadBullet();
                }

                // The bullet is unparented so it flies free of the barrel.
                _bullet.transform.parent = null;
                Vector3 dir = mainBarrel.forward;
                // Only the first bullet follows the barrel; later bullets pick a random yaw within
                // ±_horizontalTorque of the owner's yaw, so yaw 90 with torque 10 gives 80 to 100
                // degrees.
                if (shootNumber < shootCount)
                {
                    Vector2 dir2 = Util.PointOnAngle(Vector3.zero, 1f, owner.transform.eulerAngles.y + Random.Range(-_horizontalTorque, _horizontalTorque));
                    dir = new Vector3(dir2.x, 0, dir2.y).normalized;
                }
                _bullet.Shoot(_bullet.transform.position, dir, maxDistance);

                PlayShootFX();
                _bullet = null;
                shootNumber--;
                // Shotguns fire the whole volley in one frame. Other guns wait _shootInterval
                // between bullets, but not after the last one.
                if (shootNumber > 0 && !_isShotGun)
                {
                    yield return new WaitForSeconds(_shootInterval);
                }
            }

            // The callback runs once every bullet is launched, not when they land; landing is
            // reported through OnBulletDestroy.
            callBack?.Invoke();
        }

        public void OnBulletDestroy()
        {
            _activeBulletCount--;
            // Only player guns report completion, once the last bullet of the volley is destroyed.
            if (playerOwned && _activeBulletCount <= 0)
            {
                GameManager.Instance.OnPlayerShootComplite();
            }
        }

        public void ClearAim()
        {
            // This also cancels a volley still firing from ShootCoroutine.
            StopAllCoroutines();
            _aimRenderer.positionCount = 0;
            // The shared aim mesh is destroyed before its reference is cleared, so the mesh object
            // does not stay behind.
            Destroy(GameManager.Instance.aimMesh.mesh);
            GameManager.Instance.aimMesh.mesh = null;
        }

        public void CreateAim()
        {
            // Only RPGs load a bullet while aiming, so it shows in the barrel before firing.
            if (_bullet == null && _isRPG)
            {
                LoadBullet();
            }

            _aimRenderer.positionCount = 2;
            _aimTrailCircleCenter.x = owner.transform.position.x;
            _aimTrailCircleCenter.y = owner.transform.position.z;
            _aimTrailStartPoint = mainBarrel.position + (mainBarrel.forward * _aimLength);
            Vector2 aimTrail = new Vector2(_aimTrailStartPoint.x, _aimTrailStartPoint.z);
            _aimTrailCircleAngleOrigin = aimTrail - _aimTrailCircleCenter;
            // Each new aim starts a fresh trail from the current barrel pose.
            _aimTrailPoints.Clear();
            _aimTrailCurrentPoint = mainBarrel.position + (mainBarrel.forward * _aimLength);
            _aimTrailPoints.Add(new Vector3[] { mainBarrel.position, _aimTrailCurrentPoint });
        }

        public void UpdateAim()
        {
            _aimPoints[0] = mainBarrel.position;
            // The aim line runs _aimLength from the barrel along its forward axis.
            _aimPoints[1] = mainBarrel.position + (mainBarrel.forward * _aimLength);
            _aimRenderer.SetPositions(_aimPoints);
            if (_hasTrail)
            {
                UpdateAimTrail();
            }
        }

        private void UpdateAimTrail()
        {
            _aimTrailCurrentPoint = mainBarrel.position + (mainBarrel.forward * _aimLength);
            _aimTrailPoints.Add(new Vector3[] { mainBarrel.position, _aimTrailCurrentPoint });
            RemoveUnnesessaryPoints();
            DrawAimTrail();
        }

        private void DrawAimTrail()
        {
            int index = 0;
            // Two vertices per sample, tip then barrel; three samples give six points for
            // Util.CreateCustomMesh.
            Vector3[] allpoints = new Vector3[_aimTrailPoints.Count * 2];
            for (int i = 0; i < _aimTrailPoints.Count; i++)
            {
                allpoints[index] = _aimTrailPoints[i][1];
                index++;
                allpoints[index] = _aimTrailPoints[i][0];
                index++;
            }

            if (allpoints.Length > 0)
            {
                Mesh newMesh = Util.CreateCustomMesh(allpoints);
                // A new mesh is built on each update, so the previous one is destroyed rather than
                // left behind.
                Destroy(GameManager.Instance.aimMesh.mesh);
                GameManager.Instance.aimMesh.mesh = newMesh;
            }
        }

        private void PlayShootFX()
        {
            _thisAnimator.SetTrigger("shoot");
            // Plays the first particle system that is idle; if all are still playing, none plays
            // this shot.
            foreach (ParticleSystem particle in _duplicateParticles)
            {
                if (particle != null && !particle.isPlaying)
                {
                    particle.Play();
                    break;
                }
            }
        }

        private void RemoveUnnesessaryPoints()
        {
            List<Vector3[]> pointsToRemove = new List<Vector3[]>();
            // The newest sample, the one just added, is left out of the loop, so it always
            // remains.
            for (int i = 0; i < _aimTrailPoints.Count - 1; i++)
            {
                float angle1 = Util.AngleOnPoint(_aimTrailCircleCenter, _aimTrailCircleAngleOrigin, new Vector2(_aimTrailPoints[i][1].x, _aimTrailPoints[i][1].z));
                float angle2 = Util.AngleOnPoint(_aimTrailCircleCenter, _aimTrailCircleAngleOrigin, new Vector2(_aimTrailCurrentPoint.x, _aimTrailCurrentPoint.z));

                // Older samples whose angle from the origin is at or past the current tip's angle
                // are collected for removal.
                if (angle1 >= angle2)
                {
                    pointsToRemove.Add(_aimTrailPoints[i]);
                }
            }

            // Removal waits for a second pass so the index loop above is not disturbed; Remove
            // matches each array by reference.
            foreach (Vector3[] item in pointsToRemove)
            {
                _aimTrailPoints.Remove(item);
            }
        }
    }
}
