/*
 * Drives the boss health panel. Show and Hide set the animator's "visible" bool and hand any
 * callback to the base class's SaveCallBack. UpdateDisplay sets the bar to the ratio of current to
 * maximum HP and can fire the "takeDamage" trigger.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Com.LorraRel.HitGun
{
    [RequireComponent(typeof(Animator))]
    public class BossDisplay : CallbackableBase
    {
        [SerializeField]
        private Animator _thisAnimator = null;
        [SerializeField]
        private Image _hpFiller = null;
        [SerializeField]
        private Text _bossName = null;

        public void Show(string bossName, Action callBack = null)
        {
            this._bossName.text = bossName;
            this._thisAnimator.SetBool("visible", true);
            base.SaveCallBack(callBack);
        }

        public void UpdateDisplay(float maxHP, float currentHP, bool playDamage = true)
        {
            // For example, 30 of 120 HP gives a fill of 0.25.
            this._hpFiller.fillAmount = currentHP / maxHP;
            if (playDamage)
            {
                this._thisAnimator.SetTrigger("takeDamage");
            }
        }

        public void Hide(Action callBack = null)
        {
            this._thisAnimator.SetBool("visible", false);
            base.SaveCallBack(callBack);
        }
    }
}
