/*
 * Holds one reward entry whose action runs at most once per Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace Com.LorraRel.HitGun {
	public class RewardItem : MonoBehaviour {
		[SerializeField]
		private Image _rewardImage;
		[SerializeField]
		private Text _rewardText;

		private Action _rewardAction;
		private bool _wasUsed;
		public void Setup(Action rewardAction, Sprite rewardSprite, string rewardText) {
			_wasUsed = false;
			_rewardAction = rewardAction;
			_rewardImage.sprite = rewardSprite;
			_rewardText.text = rewardText;
		}
		public void Use() {
			// Marked used even when no action is set; only a new Setup clears the flag.
			if (_wasUsed) return;
			_wasUsed = true;
			if (_rewardAction != null) {
				_rewardAction();
			}
		}
	}
}
