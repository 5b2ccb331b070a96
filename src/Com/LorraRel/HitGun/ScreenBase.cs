/*
 * Base for animated UI screens: Show and Hide turn the Animator on if needed and set its "visible"
 * flag. Each hands SaveCallBacks from CallbackableBase the caller's callback together with an
 * action that turns the Animator off again; when these run is decided there.
 */
using System;
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    [RequireComponent(typeof(Animator))]
    public class ScreenBase : CallbackableBase
    {
        protected Animator _thisAnimator;

        /// <summary>
        /// Subclasses that override Awake must call this base version, or _thisAnimator stays null.
        /// </summary>
        protected virtual void Awake()
        {
            _thisAnimator = GetComponent<Animator>();
        }

        public virtual void Show(Action callBack = null)
        {
            if (!_thisAnimator.enabled)
            {
                _thisAnimator.enabled = true;
            }
            _thisAnimator.SetBool("visible", true);
            SaveCallBacks(callBack, () => { _thisAnimator.enabled = false; });
        }

        public virtual void Hide(Action callBack = null)
        {
            if (!_thisAnimator.enabled)
            {
                _thisAnimator.enabled = true;
            }
            _thisAnimator.SetBool("visible", false);
            SaveCallBacks(callBack, () => { _thisAnimator.enabled = false; });
        }
    }
}
