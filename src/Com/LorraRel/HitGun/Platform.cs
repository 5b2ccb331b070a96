/*
 * Moves a platform to height maxY with a DOTween tween shaped by PlatformGenerator's shared curve,
 * and records that it has moved.
 */
using DG.Tweening;
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class Platform : MonoBehaviour
    {
        public bool hasMoved;
        [SerializeField]
        private float _moveDuration = 0.6f;
        public float maxY = 50f;

        public void Move(float duration = 0.6f, TweenCallback callBack = null)
        {
            hasMoved = true;
            if (DOTween.IsTweening(transform, false))
            {
                // Killing without completing drops the old tween, including its OnComplete
                // callback.
                transform.DOKill(false);
            }
            transform.DOMoveY(maxY, duration).SetEase(PlatformGenerator.Instance.moveCurve).OnComplete(callBack);
        }

        public void Destroy()
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
