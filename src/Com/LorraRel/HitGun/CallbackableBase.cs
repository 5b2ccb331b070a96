using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    /// <summary>
    /// Keeps callbacks until the show or hide animation ends; the clip's animation event calls
    /// OnAnimationEnd, which runs them in the order they were saved.
    /// </summary>
    public class CallbackableBase : MonoBehaviour
    {
        private List<Action> _callBacks = new List<Action>();

        protected void SaveCallBack(Action callBack)
        {
            _callBacks.Add(callBack);
        }

        protected void SaveCallBacks(params Action[] callBacks)
        {
            _callBacks.AddRange(callBacks);
        }

        /// <summary>
        /// Forgets the saved callbacks before running them, so callbacks saved while they run wait
        /// for the next animation. Nulls are skipped.
        /// </summary>
        public void OnAnimationEnd()
        {
            Action[] callBacks = _callBacks.ToArray();
            _callBacks.Clear();
            foreach (Action callBack in callBacks)
            {
                callBack?.Invoke();
            }
        }
    }
}
