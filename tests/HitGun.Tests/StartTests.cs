/*
 * Checks the first-start state: main screen, level 1, zero cash, pistol, first platform height,
 * the hit list and the first theme's colour on the level text. Then it writes saved prefs into a
 * fresh data directory and restarts to confirm they are loaded.
 */
using Com.LorraRel.HitGun;
using UnityEngine;
using Xunit;

namespace HitGun.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_SetsUpTheSavedLevelWithMainScreenCashHitListThemeAndGun()
        {
            var session = Play.Start();
            string screen = session.Run("screen");
            Assert.Contains("ScreenMain: PLAY", screen);
            Assert.Contains("LevelDisplay: LEVEL 1", screen);
            Assert.Contains("CashDisplay: 0", screen);
            Assert.Contains("gun PISTOL", screen);
            var game = GameManager.Instance;
            // The first platform starts at height 50.
            Assert.Equal(50f, game.platforms[0].transform.position.y, 3);
            Assert.Equal("HIT LIST # 1", UIManager.Instance.hitlistDisplay.hitlistLabel.text);
            Assert.Equal(2, UIManager.Instance.hitlistDisplay.listItems.Count);
            Color background = ThemeManager.Instance._allThemes[0].backgroundColor;
            // The level text's red channel must match the background colour of the first theme.
            Assert.Equal(background.r, UIManager.Instance.levelDisplay.levelText.color.r, 3);

            string dataDir = Play.NewDataDir();
            Application.persistentDataPath = dataDir;
            // A saved level index of 1 appears as "LEVEL 2", and saved cash of 40 appears
            // unchanged.
            PlayerPrefs.SetInt("currentLevel", 1);
            PlayerPrefs.SetInt("cashAmount", 40);
            screen = Play.Start(dataDir).Run("screen");
            Assert.Contains("LevelDisplay: LEVEL 2", screen);
            Assert.Contains("CashDisplay: 40", screen);
        }
    }
}
