/*
 * Shows the level label and a progress bar, sliding in and out through the Animator's visible
 * bool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Com.LorraRel.HitGun {
    [RequireComponent(typeof(Animator))]
    public class LevelDisplay : CallbackableBase {
        Animator _thisAnimator;
        public Image levelFiller;
        public Text levelText; 

        [SerializeField]
        private string _prefixText;

        void Awake() {
            _thisAnimator = GetComponent<Animator>();
        }

        public void Setup(int level) {
            // Example: a prefix of Lvl and level 4 give "Lvl 4".
            levelText.text = _prefixText + " " + level;
        }

        public void Show(Action callBack = null) {
            _thisAnimator.SetBool("visible", true);
            // Unlike HitlistDisplay, nothing is queued when no callback is given.
            if (callBack != null) {
                SaveCallBack(callBack);
            }
        }

        public void UpdateDisplay(float maxLevel, float currentLevel) {
            // The fill is the plain ratio, so 3 of 10 fills 30%.
            levelFiller.fillAmount = currentLevel / maxLevel;
        }

        public void Hide(Action callBack = null) {
            _thisAnimator.SetBool("visible", false);
            if (callBack != null) {
                SaveCallBack(callBack);
            }
        }
    }
}
