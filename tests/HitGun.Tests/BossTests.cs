/*
 * Plays a level up to its boss and checks the fight: the boss bar and name, a hit lowering health
 * and sending the boss to the newest platform, and its death marking the hit list, dropping coins,
 * saving progress and starting the next level. ReachBoss and KillBossAndFinishLevel keep shooting
 * bodies until the game's boss field is set or cleared, and HitlistTests reuses them to clear two
 * levels in a row.
 */
using Com.LorraRel.HitGun;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace HitGun.Tests
{
    public class BossTests
    {
        static GameManager Game => GameManager.Instance;

        /// <summary>Plays the level's enemy rounds with body hits, up to the boss standing ready.</summary>
        public static void ReachBoss(HitGunPlayer.Session session)
        {
            session.Run("play");
            while (Game.boss == null)
            {
                Assert.True(Play.WaitForAim());
                // The boss can be set while the aim is awaited; checking again keeps the loop from
                // spending a shot on it.
                if (Game.boss == null) Play.Shoot(session, false);
            }
        }

        /// <summary>Hits the boss until it dies, then waits for the next level to be set up.</summary>
        public static void KillBossAndFinishLevel(HitGunPlayer.Session session)
        {
            while (Game.boss != null)
            {
                Assert.True(Play.WaitForAim());
                Play.Shoot(session, false);
                Engine.Wait(0.5f);
            }
            // One platform left, the player no longer parented and no delay pending mean the next
            // level is laid out; this waits up to 20 seconds.
            Assert.True(Engine.WaitUntil(() => Game.platforms.Count == 1 && Game.player.transform.parent == null && !Game.isDelay, 20));
        }

        [Fact]
        public void Boss_BarShowsNameHitsLowerHpAndRetreat_DeathMarksListDropsCoinsAndNextLevelStarts()
        {
            var session = Play.Start();
            ReachBoss(session);
            string screen = session.Run("screen");
            Assert.DoesNotContain("LevelDisplay", screen);
            Assert.Contains("BossDisplay: THE BUTCHER", screen);

            var boss = Game.boss;
            Vector3 firstStand = boss.transform.position;
            Play.Shoot(session, false);
            Assert.True(Play.WaitForAim());
            // Three body hits kill this boss, so one hit leaves the bar at 2/3, shown as 0.67.
            Assert.Contains("bar 0.67", session.Run("screen"));
            Assert.NotEqual(firstStand, boss.transform.position);
            Assert.Equal(Game.platforms[Game.platforms.Count - 1].transform.position, boss.transform.position);
            Play.Shoot(session, false);
            Assert.True(Play.WaitForAim());
            Play.Shoot(session, false);

            Assert.True(Engine.WaitUntil(() => !boss.isAlive, 3));
            Assert.True(UIManager.Instance.hitlistDisplay.listItems[0].wasExecuted);
            // The death drops three coins, and once they are collected the cash reads 3.
            Assert.Equal(3, Object.FindObjectsOfType<Cash>().Length);
            Assert.True(Engine.WaitUntil(() => Analytics.sentEvents.Contains("level_complete level_index=1"), 20));
            Assert.Equal(3, UIManager.Instance.cashDisplay.cashAmount);
            Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
            Engine.Wait(0.2f);
            Assert.True(CameraUtils.Instance.fadeImage.color.a > 0.3f);
            Engine.Wait(3f);
            var theme = ThemeManager.Instance._allThemes[ThemeManager.Instance._shuffledThemeIndexes[0]];
            Assert.Equal(theme.backgroundColor.g, UIManager.Instance.levelDisplay.levelText.color.g, 3);
            screen = session.Run("screen");
            Assert.Contains("LevelDisplay: LEVEL 2", screen);
            Assert.Contains("ScreenMain: PLAY", screen);
        }
    }
}
