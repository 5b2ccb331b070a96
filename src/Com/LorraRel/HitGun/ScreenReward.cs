/*
 * Reward screen that passes show and hide, with the caller's callback, straight to ScreenBase.
 */
using UnityEngine;
using System;
namespace Com.LorraRel.HitGun {
	public class ScreenReward: ScreenBase
	{
		public override void Show(Action callBack=null)
		{
			base.Show(callBack);
		}

        public override void Hide(Action callBack = null)
		{
			base.Hide(callBack);
		}
	}

}
