/*
 * Colors one page indicator dot, fading its Image to the enabled or disabled color over
 * _transitionSpeed seconds with DOTween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Com.LorraRel.HitGun {
    public class PageDot : MonoBehaviour {
        [SerializeField]
        private Color _disabledColor;
        [SerializeField]
        private Color _enabledColor;
        [SerializeField]
        private float _transitionSpeed;
        [SerializeField]
        private Image _thisImage;

        public void Enable() {
            // Killing a running fade first makes the latest call win, instead of two color tweens
            // fighting over the image.
            StopAction();
            _thisImage.DOColor(_enabledColor, _transitionSpeed); // изменение цвета
        }

        public void Disable() {
            StopAction();
            _thisImage.DOColor(_disabledColor, _transitionSpeed);
        }

        private void StopAction() {
            if (DOTween.IsTweening(_thisImage))
                DOTween.Kill(_thisImage);
        }
    }
}
