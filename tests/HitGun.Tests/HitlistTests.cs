/*
 * Checks the hit list: opening and closing it, both bosses of list 1 marked after two cleared
 * levels, the claim that leads to the reward screen and on to list 2, how Setup marks levels, and
 * the reward turning to cash when no reward gun is left locked.
 */
using System.Linq;
using Com.LorraRel.HitGun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace HitGun.Tests
{
    public class HitlistTests
    {
        static HitlistDisplay Display => UIManager.Instance.hitlistDisplay;

        [Fact]
        public void Hitlist_OpensWithMarks_PopsUpWhenComplete_ClaimShowsRewardAndTakeMovesToNextList()
        {
            var session = Play.Start();
            session.Run("hitlist");
            Engine.Wait(0.5f);
            string screen = session.Run("screen");
            Assert.Contains("HIT LIST # 1", screen);
            // Each boss of the list shows an empty mark before any is beaten.
            Assert.Contains("THE BUTCHER [ ] | MAD DOG [ ]", screen);
            session.Run("hitlist-close");
            Engine.Wait(0.5f);
            Assert.DoesNotContain("HitlistDisplay", session.Run("screen"));

            BossTests.ReachBoss(session);
            BossTests.KillBossAndFinishLevel(session);
            // One beaten boss of two does not bring the list up by itself.
            Assert.DoesNotContain("HitlistDisplay", session.Run("screen"));
            BossTests.ReachBoss(session);
            BossTests.KillBossAndFinishLevel(session);
            Engine.Wait(1f);
            screen = session.Run("screen");
            Assert.Contains("THE BUTCHER [X] | MAD DOG [X] | (claim)", screen);

            int cash = UIManager.Instance.cashDisplay.cashAmount;
            int locked = GunShopManager.Instance.rewardItems.Count(i => !i.unloked);
            session.Run("claim");
            Engine.Wait(1f);
            screen = session.Run("screen");
            Assert.DoesNotContain("HitlistDisplay", screen);
            Assert.Contains("ScreenReward", screen);
            session.Run("take");
            Engine.Wait(1f);
            bool gotCash = UIManager.Instance.cashDisplay.cashAmount >= cash + 50;
            bool gotGun = GunShopManager.Instance.rewardItems.Count(i => !i.unloked) == locked - 1;
            // Exactly one kind of reward is given: at least 50 cash or one more reward gun
            // unlocked, never both.
            Assert.True(gotCash ^ gotGun);
            Assert.DoesNotContain("ScreenReward", session.Run("screen"));
            Assert.Equal("HIT LIST # 2", Display.hitlistLabel.text);

            cash = UIManager.Instance.cashDisplay.cashAmount;
            RewardItem reward = (RewardItem)Object.FindObjectOfType(typeof(RewardItem));
            // Using the reward item again after taking it adds no cash and does not advance the
            // list.
            reward.Use();
            Assert.Equal(cash, UIManager.Instance.cashDisplay.cashAmount);
            Assert.Equal("HIT LIST # 2", Display.hitlistLabel.text);
        }

        [Fact]
        public void Setup_MarksLevelsBeforeTheCurrent_AndOneLeftIsNotComplete()
        {
            Play.Start();
            var list = HitlistManager.Instance.hitLists[0];
            // Setup marks every level before the given one as beaten, so with levels[1] given only
            // the first item is marked and the claim button stays hidden.
            Display.Setup(list, 1, list.levels[1]);
            Assert.True(Display.listItems[0].wasExecuted);
            Assert.False(Display.listItems[1].wasExecuted);
            Assert.False(Display.IsComplited());
            Assert.False(Display.buttonClaim.gameObject.activeSelf);

            Display.Setup(list, 1);
            // Without a given level nothing is marked.
            Assert.DoesNotContain(Display.listItems, i => i.wasExecuted);
        }

        [Fact]
        public void Reward_IsCashOnceEveryRewardGunIsUnlocked()
        {
            Play.Start();
            foreach (var item in GunShopManager.Instance.rewardItems) item.Unlock(true);
            var text = ((RewardItem)Object.FindObjectOfType(typeof(RewardItem))).GetComponentInChildren<Text>();
            for (int i = 0; i < 10; i++)
            {
                RewardManager.Instance.GenerateReward();
                // With every reward gun unlocked, the reward label shows a cash amount from 50 to
                // 150.
                Assert.InRange(int.Parse(text.text), 50, 150);
            }
        }
    }
}
