/*
 * Base for any character that carries a gun: it creates the gun from gunPrefab, mirrors it between
 * hands, aims it, and walks along a platform path such as one from GameManager.GetPath. Move
 * stores the path, the end rotation and the callback in fields, and a DOTween sequence walks the
 * tiles at constant speed while a coroutine raises any tiles that have not risen yet. After the
 * walk a turn tween and a turn animation both run, and the callback fires only when both have
 * reported, through OnTurnTween and OnTurnAnim, whichever comes last.
 */
using UnityEngine;
using DG.Tweening;

namespace Com.LorraRel.HitGun
{
    public class GunHolder : LivingBase
    {
        [SerializeField] protected Transform _rightHand;
        [SerializeField] protected Transform _leftHand;

        protected Animator _thisAnimator;
        [SerializeField] protected GameObject _thisColliders;

        [HideInInspector] public float rotationSpeed;
        /// <summary>
        /// Speed in units per second, used to time each step of a walk.
        /// </summary>
        [SerializeField] float _speed = 2f;
        [SerializeField] protected HandType defaultHand;
        [SerializeField] public HandType currentHand;
        [HideInInspector] public Gun gun;

        public GameObject gunPrefab;
        private float _runAnimLength;

        public bool hasHitedEnemy;

        /// <summary>
        /// Move's arguments are kept here because the coroutine and the end-of-turn handlers read
        /// them later; each new Move replaces them.
        /// </summary>
        private Platform[] _tempPath;
        private Quaternion _tempRotation;
        private TweenCallback _tempCallBack;

        /// <summary>
        /// Both must be true before the move callback runs; OnMoveEnd clears them for each walk.
        /// </summary>
        private bool _turnTweenComplited;
        private bool _turnAnimComplited;

        private void Awake()
        {
            _thisAnimator = GetComponent<Animator>();
            // Takes the second child as the collider root, replacing any serialized value.
            _thisColliders = transform.GetChild(1).gameObject;
        }

        private void DropCash()
        {
        }

        public virtual void CreateGun()
        {
            // The old gun is destroyed so the character never holds two, and the hand resets to
            // defaultHand.
            if (gun != null)
            {
                Destroy(gun.gameObject);
            }

            gun = Instantiate(gunPrefab).GetComponent<Gun>();
            gun.Setup(this);

            currentHand = defaultHand;
            SwitchHand(currentHand);
        }

        public virtual void Shoot(System.Action callBack = null)
        {
            // Cleared before firing so that the result of this shot can set it again.
            hasHitedEnemy = false;
            gun.Shoot(callBack);

            // Turns the animator back on after AimToPlayer switched it off.
            _thisAnimator.enabled = true;
        }

        public virtual void SwitchHand(HandType handType)
        {
            // Does nothing until a gun exists; CreateGun applies the hand once it has one.
            if (gun == null)
            {
                return;
            }

            var currentScale = gun.transform.localScale;
            currentHand = handType;

            Transform holderTransform;

            if (handType == HandType.Right)
            {
                // Positive x scale for the right hand and negative for the left mirrors the gun
                // model.
                currentScale = new Vector3(Mathf.Abs(currentScale.x), currentScale.y, currentScale.z);
                holderTransform = _rightHand;
            }
            else
            {
                currentScale = new Vector3(-Mathf.Abs(currentScale.x), currentScale.y, currentScale.z);
                holderTransform = _leftHand;
            }

            gun.SwitchHand(currentScale, holderTransform);
        }

        public float GetDamage()
        {
            // Reads the damage from the prefab, not from the instantiated gun.
            return gunPrefab.GetComponent<Gun>().damageAmount;
        }

        public void AimToPlayer(Vector3 target)
        {
            _thisAnimator.enabled = false;
            var bulletPosition = gun.mainBarrel.transform.position;
            // The target is moved to the barrel's height so the rotation turns only around the
            // vertical axis.
            target.y = bulletPosition.y;
            transform.rotation = Quaternion.LookRotation(target - bulletPosition, Vector3.up);
        }

        public virtual void Move(Platform[] path, Quaternion rotation, TweenCallback callBack = null)
        {
            _tempPath = path;
            _tempRotation = rotation;
            _tempCallBack = callBack;

            // Detached so the tween moves the character in world space.
            transform.parent = null;

            // If the first tile has not risen yet, the tiles are raised during the walk; otherwise
            // the walk starts straight away.
            if (path[0].hasMoved == false)
            {
                StartCoroutine(CreatePath());
            }
            else
            {
                ActuallyMove();
            }
        }

        public override void MakeAlive()
        {
            base.MakeAlive();

            _thisColliders.SetActive(true);
            _thisAnimator.SetBool("isAlive", isAlive);
        }

        private void ActuallyMove()
        {
            Sequence mySequence = DOTween.Sequence();

            Vector3 startPosition = transform.position;
            _thisAnimator.SetBool("isRunning", true);
            // A zero-duration step snaps the character to the first tile's rotation before it
            // starts walking.
            mySequence.Append(transform.DORotateQuaternion(_tempPath[0].transform.rotation, 0));

            for (int i = 0; i < _tempPath.Length; i++)
            {
                Vector3 targetPosition = new Vector3(_tempPath[i].transform.position.x, _tempPath[i].maxY, _tempPath[i].transform.position.z);
                float distance = Vector3.Distance(startPosition, targetPosition);
                // Speed stays constant: a 3-unit step at a _speed of 2 takes 1.5 seconds.
                float duration = distance / _speed;

                mySequence.Append(transform.DOMove(targetPosition, duration).SetEase(Ease.Linear));

                startPosition = targetPosition;
            }

            mySequence.AppendCallback(OnMoveEnd);
        }

        private void OnMoveEnd()
        {
            _turnTweenComplited = false;
            _turnAnimComplited = false;
            _thisAnimator.SetBool("isRunning", false);
            // A 0.3-second turn to the stored rotation, whose end is reported to OnTurnTween.
            transform.DORotate(_tempRotation.eulerAngles, 0.3f).SetEase(Ease.Linear).OnComplete(OnTurnTween);
        }

        public void OnTurnAnim()
        {
            _turnAnimComplited = true;

            // Whichever of the two handlers runs second invokes the callback.
            if (_turnTweenComplited == false)
            {
                return;
            }

            _tempCallBack?.Invoke();
        }

        public void OnTurnTween()
        {
            _turnTweenComplited = true;

            if (_turnAnimComplited == false)
            {
                return;
            }

            _tempCallBack?.Invoke();
        }

        private System.Collections.IEnumerator CreatePath()
        {
            ActuallyMove();

            // The last entry is the destination platform and is not raised here; the tiles start
            // rising 0.1 seconds apart, each over 0.2 seconds.
            for (int i = 0; i < _tempPath.Length - 1; i++)
            {
                _tempPath[i].Move(0.2f, null);

                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
