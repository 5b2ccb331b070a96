/*
 * Shows the perfect-shot banner, adding a multiplier for repeated shots, and triggers its
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.LorraRel.HitGun {
    [RequireComponent(typeof(Animator))]
    public class PerfectShotDisplay : MonoBehaviour {
        private Animator _thisAnimator;
        [SerializeField]
        private Text _text;
        [SerializeField]
        private string _perfectText;

        void Awake() {
            _thisAnimator = GetComponent<Animator>();
        }

        public void Show(int shootCount) {
            // Example: 1 gives just _perfectText; 3 appends "<size=130> X3</size>" as rich text.
            string additionalText = shootCount == 1 ? string.Empty : "<size=130> X" + shootCount + "</size>";
            _text.text = _perfectText + additionalText;

            // While the banner animation is already playing on layer 0, only the text changes and
            // the animation is not restarted.
            if (!_thisAnimator.GetCurrentAnimatorStateInfo(0).IsName("perfect_shot_display")) {
                _thisAnimator.SetTrigger("perfectShot");
            }
        }
    }
}
