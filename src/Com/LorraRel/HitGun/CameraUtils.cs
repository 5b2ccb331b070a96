/*
 * A singleton of camera effects built on DOTween: screen fades and flashes by tweening the alpha
 * of UI images, a camera shake, and tweened moves into and out of a shop framing. Moves and shakes
 * turn CameraFollow off so its FixedUpdate does not fight the tween. Shake turns it back on when
 * it completes. ShopMode leaves it off until a later NormalMode finishes. Instance is assigned in
 * Awake, so it is null before then.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

namespace Com.LorraRel.HitGun
{
    [RequireComponent(typeof(Camera))]
    public class CameraUtils : MonoBehaviour
    {
        public static CameraUtils Instance = null;
        private Camera _thisCamera;
        public Image fadeImage = null;
        [Range(0f, 1f)]
        [SerializeField]
        private float _fadeStrength = 1;
        [SerializeField]
        private float _fadeInDuration = 1.5f;
        [SerializeField]
        private float _fadeOutDuration = 0;
        private CameraFollow _followScript;

        [Space]
        public Image flashImage = null;
        [Range(0f, 1f)]
        [SerializeField]
        private float _flashStrength = 0.4f;
        [SerializeField]
        private float _flashInDuration = 0.1f;
        [SerializeField]
        private float _flashOutDuration = 0.6f;
        [Space]
        [SerializeField]
        private float _shakeDuration = 0.5f;
        [SerializeField]
        private float _shakeStrength = 3f;
        [SerializeField]
        private int _shakeVibrato = 10;
        [SerializeField]
        private float _shakeRandomness = 90;
        [Space]
        [SerializeField]
        private float _distanceFromScreen = 5;
        [SerializeField]
        private float _shopModeDuration = 0.2f;
        [SerializeField]
        private float _normalModeDuration = 0.2f;

        private void Awake()
        {
            // Whichever instance wakes last becomes Instance.
            Instance = this;
            _thisCamera = GetComponent<Camera>();
            _followScript = GetComponent<CameraFollow>();
        }

        public void FadeOut(TweenCallback callBack = null)
        {
            // FadeOut raises the image alpha to _fadeStrength and FadeIn lowers it to 0; the
            // optional callback runs when the tween completes.
            fadeImage.DOFade(_fadeStrength, _fadeOutDuration)
                        .OnComplete(callBack);
        }

        public void FadeIn(TweenCallback callBack = null)
        {
            fadeImage.DOFade(0, _fadeInDuration)
                        .OnComplete(callBack);
        }

        public void ShopMode(TweenCallback callBack = null)
        {
            EnableFollow(false);
            // Any running move tween on this transform is killed, so the new move starts from
            // where the camera is now and no two moves compete.
            if (DOTween.IsTweening(transform))
            {
                DOTween.Kill(transform);
            }
            // Converting the player position to screen space and back with z 0 puts it on the
            // camera's own plane.
            Vector3 screenCenter = _thisCamera.WorldToScreenPoint(GameManager.Instance.player.transform.position);
            screenCenter.z = 0;
            screenCenter = _thisCamera.ScreenToWorldPoint(screenCenter);
            Vector3 screenTop = transform.position + transform.up * _thisCamera.orthographicSize;
            float distance = Vector3.Distance(screenCenter, screenTop);
            // The camera then moves down by the distance from that point to the top edge, minus
            // _distanceFromScreen. With orthographicSize 10 and the player at the center, it moves
            // down 5 units and leaves the player 5 units below the top edge.
            distance -= _distanceFromScreen;
            transform
            .DOMove(transform.position + -transform.up * distance, _shopModeDuration)
            .SetEase(Ease.InOutSine)
            .OnComplete(callBack);
        }

        public void NormalMode(TweenCallback callBack = null)
        {
            if (DOTween.IsTweening(transform))
            {
                DOTween.Kill(transform);
            }
            // Same projection as ShopMode: the camera moves to the point that centers the player,
            // and following resumes only after the move, before the caller's callback.
            Vector3 newPos = _thisCamera.WorldToScreenPoint(GameManager.Instance.player.transform.position);
            newPos.z = 0;
            newPos = _thisCamera.ScreenToWorldPoint(newPos);
            transform
            .DOMove(newPos, _normalModeDuration)
            .SetEase(Ease.InOutSine)
            .OnComplete(() =>
            {
                EnableFollow(true);
                callBack?.Invoke();
            });
        }

        private void EnableFollow(bool enabled)
        {
            _followScript.enabled = enabled;
        }

        public void Shake()
        {
            EnableFollow(false);
            // Following is paused during the shake so the shake offsets are not overwritten.
            _thisCamera.DOShakePosition(_shakeDuration, _shakeStrength, _shakeVibrato, _shakeRandomness)
                        .OnComplete(() =>
                        {
                            EnableFollow(true);
                        });
        }

        public void Flash()
        {
            // The flash rises to _flashStrength, then fades back to 0; with the defaults this
            // takes 0.1 and 0.6 seconds, 0.7 seconds in all.
            Sequence sq = DOTween.Sequence();
            sq.Append(flashImage
                        .DOFade(_flashStrength, _flashInDuration))
                        .Append(flashImage
                        .DOFade(0, _flashOutDuration));
        }
    }
}
