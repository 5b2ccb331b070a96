/*
 * Builds the reward shown on the reward screen: either a random amount of cash or a random
 * still-locked reward gun. Each reward is wrapped in a callback that RewardItem receives with its
 * sprite and text. That callback grants the reward, hides the screen and moves HitlistManager to
 * the next list, so nothing is granted until it runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class RewardManager : MonoBehaviour
    {
        [SerializeField]
        private Sprite _cashImage = null;
        [SerializeField]
        private RewardItem _rewardItem = null;
        [SerializeField]
        private int _minCashReward = 0;
        [SerializeField]
        private int _maxCashReward = 0;
        public static RewardManager Instance = null;

        private void Awake()
        {
            RewardManager.Instance = this;
        }

        public void GiveReward()
        {
            this.GenerateReward();
            UIManager.Instance.screenReward.Show(null);
        }

        public void GenerateReward()
        {
            List<GunShopItem> lockedRewardGuns = new List<GunShopItem>();
            foreach (GunShopItem gunShopItem in GunShopManager.Instance.rewardItems)
            {
                if (!gunShopItem.unloked)
                {
                    lockedRewardGuns.Add(gunShopItem);
                }
            }
            // With no locked reward gun left, cash is the only outcome.
            if (lockedRewardGuns.Count == 0)
            {
                this.GiveCash();
                return;
            }
            // Range(0, 2) yields 0 or 1, so cash and a gun are equally likely.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                this.GiveCash();
                return;
            }
            this.GiveGun(lockedRewardGuns);
        }

        private void GiveCash()
        {
            // The integer Range excludes its maximum: with 10 and 50 the amount is 10 to 49, and
            // equal bounds give that value.
            int cashAmount = UnityEngine.Random.Range(this._minCashReward, this._maxCashReward);
            string rewardText = cashAmount.ToString();
            Sprite rewardSprite = this._cashImage;
            System.Action callback = delegate ()
            {
                GameManager.Instance.AddCash(cashAmount);
                UIManager.Instance.screenReward.Hide(null);
                HitlistManager.Instance.Nextlist();
            };
            this._rewardItem.Setup(callback, rewardSprite, rewardText);
        }

        private void GiveGun(List<GunShopItem> lockedRewardGuns)
        {
            ScriptableGun scriptableGun = lockedRewardGuns[UnityEngine.Random.Range(0, lockedRewardGuns.Count)].thisGun;
            // The gun name doubles as the key UnlockGun looks up when the reward is claimed.
            string rewardText = scriptableGun.gunPrefab.gunName;
            Sprite rewardSprite = scriptableGun.gunImage;
            
            System.Action callback = delegate ()
            {
                GunShopManager.Instance.UnlockGun(rewardText, true);
                UIManager.Instance.screenReward.Hide(null);
                HitlistManager.Instance.Nextlist();
            };
            this._rewardItem.Setup(callback, rewardSprite, rewardText);
        }
    }
}
