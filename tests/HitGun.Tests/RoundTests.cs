/*
 * Plays single rounds: an enemy rising onto the next platform, the sweeping aim, a body hit that
 * kills and scores, a perfect head hit with its effects, coin and doubled score, and a miss that
 * lets the enemy kill the player and leads to the end screen and replay. Analytics events and
 * vibration requests are read back from the lists their classes record.
 */
using System.Linq;
using Com.LorraRel.HitGun;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace HitGun.Tests
{
    public class RoundTests
    {
        static GameManager Game => GameManager.Instance;

        [Fact]
        public void Round_EnemyAppearsAimSweepsHitKillsScoresAndNextRoundWalksOn()
        {
            var session = Play.Start();
            session.Run("play");
            Assert.Contains("level_start level_index=1", Analytics.sentEvents);
            Assert.Contains("selected_gun gun_name=PISTOL", Analytics.sentEvents);
            Assert.True(Play.WaitForAim());
            var enemy = Game.enemy;
            Assert.Equal(Game.platforms[1].transform.position, enemy.transform.position);
            float aim = Game.player.transform.eulerAngles.y;
            Engine.Step(5);
            // Five frames later the player has turned, so the aim sweeps by itself.
            Assert.NotEqual(aim, Game.player.transform.eulerAngles.y, 1);

            Play.Shoot(session, false);
            Assert.True(Engine.WaitUntil(() => !enemy.isAlive, 3));
            Engine.Wait(1f);
            Assert.True(enemy == null);
            Assert.Contains("ScoreDisplay: 1", session.Run("screen"));

            Assert.True(Play.WaitForAim());
            Assert.NotEmpty(Game.platformPaths);
            Assert.All(Game.platformPaths, p => Assert.Equal(50f, p.transform.position.y, 2));
            Vector3 stand = Game.platforms[1].transform.position;
            // Every path platform rises to height 50, and the player stands at that height on the
            // killed enemy's platform.
            Assert.Equal(new Vector3(stand.x, 50f, stand.z), Game.player.transform.position);
            // A third platform now carries the next enemy.
            Assert.Equal(3, Game.platforms.Count);
        }

        [Fact]
        public void PerfectShot_FlashesShakesBuzzesShowsBannerDoublesScoreAndDropsACoinPickedUpByWalking()
        {
            var session = Play.Start();
            session.Run("play");
            Assert.True(Play.WaitForAim());
            MMVibrationManager.requested.Clear();
            Play.Shoot(session, true);
            Assert.True(Engine.WaitUntil(() => MMVibrationManager.requested.Count > 0, 2));
            Assert.Equal(HapticTypes.Success, MMVibrationManager.requested[0]);
            // A perfect hit turns CameraFollow off while its effects play.
            Assert.False(Camera.main.GetComponent<CameraFollow>().enabled);
            Engine.Step(6);
            Assert.True(CameraUtils.Instance.flashImage.color.a > 0.1f);
            Assert.Contains("PerfectShotDisplay: PERFECT", session.Run("screen"));
            // A coin has dropped.
            Assert.Single(Object.FindObjectOfType(typeof(Cash)) is Cash c ? new[] { c } : new Cash[0]);
            Engine.Wait(1f);
            // A perfect hit scores 2 instead of 1.
            Assert.Contains("ScoreDisplay: 2", session.Run("screen"));

            Assert.True(Play.WaitForAim());
            // Walking on to the next round picks the coin up: it is gone, and the cash, saved
            // under cashAmount, is 1.
            Assert.Null(Object.FindObjectOfType(typeof(Cash)));
            Assert.Equal(1, UIManager.Instance.cashDisplay.cashAmount);
            Assert.Equal(1, PlayerPrefs.GetInt("cashAmount"));

            Play.Shoot(session, true);
            // A second perfect hit in a row shows an X2 multiplier.
            Assert.True(Engine.WaitUntil(() => UIManager.Instance.perfectShotDisplay.GetComponentInChildren<UnityEngine.UI.Text>().text.Contains("X2"), 2));
        }

        [Fact]
        public void MissAndLose_BulletTimesOutEnemyFiresBackPlayerDiesEndScreenAndReplay()
        {
            var session = Play.Start();
            session.Run("play");
            Assert.True(Play.WaitForAim());
            Play.Shoot(session, false);
            Assert.True(Play.WaitForAim());
            Game.bestScore = 0;
            MMVibrationManager.requested.Clear();
            // null aims past the enemy; the missed bullet times out and the enemy fires back.
            Play.Shoot(session, null);
            Assert.True(Engine.WaitUntil(() => !Game.player.isAlive, 5));
            Assert.Equal(new[] { HapticTypes.Failure }, MMVibrationManager.requested);
            Assert.Equal("level_fail level_index=1", Analytics.sentEvents.Last());
            // bestScore was reset to 0, so the score of 1 becomes the new best.
            Assert.Equal(1, Game.bestScore);
            Engine.Wait(1.5f);
            string screen = session.Run("screen");
            Assert.Contains("ScreenEnd: 1 | BEST SCORE | LEVEL 1", screen);
            Assert.False(Game.player.gameObject.activeSelf);

            session.Run("replay");
            Engine.Wait(2f);
            screen = session.Run("screen");
            Assert.DoesNotContain("ScreenEnd", screen);
            Assert.Contains("ScreenMain: PLAY", screen);
            // Replay rebuilds the start: one platform and a living player.
            Assert.Single(Game.platforms);
            Assert.True(Game.player.isAlive);
        }
    }
}
