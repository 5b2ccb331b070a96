/*
 * Exercises the gun shop through a Play session driven by text commands ("shop", "drag", "gun",
 * "random", "shop-close") and by direct calls on the shop, cash and player singletons. Each test
 * starts a fresh session with Play.Start, waits with Engine.Wait so movement and page snapping can
 * settle, then checks the text returned by the "screen" command together with component state. The
 * last test passes one data directory to two starts to confirm that unlocks, cash, level and the
 * chosen gun are reloaded.
 */
using System.IO;
using System.Linq;
using Com.LorraRel.HitGun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace HitGun.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Expression-bodied properties read Instance on every access, so after a second Play.Start
        /// they return the new instances rather than the ones from the first start.
        /// </summary>
        static GunShopManager Shop => GunShopManager.Instance;
        static CashDisplay Cash => UIManager.Instance.cashDisplay;
        static Player Player => GameManager.Instance.player;

        [Fact]
        public void Shop_MovesCameraShowsButtonsPerPageFlipsOnFastDragAndCloses()
        {
            var session = Play.Start();
            var camera = Camera.main.transform;
            // The camera's position before the shop opens is the reference for both the move-away
            // check and the return check after closing.
            Vector3 followed = camera.position;
            session.Run("shop");
            Engine.Wait(1f);
            string screen = session.Run("screen");
            Assert.Contains("page 1 (random: disabled)", screen);
            Assert.DoesNotContain("ScreenMain", screen);
            Assert.DoesNotContain("UNLOCK BY HIT LIST", screen);
            Assert.False(camera.GetComponent<CameraFollow>().enabled);
            // Opening the shop must switch off CameraFollow and move the camera more than one unit
            // away from where it was.
            Assert.True((camera.position - followed).magnitude > 1f);

            // A drag of -400 is expected to flip to page 2, which also makes the "UNLOCK BY HIT
            // LIST" section visible.
            session.Run("drag -400");
            Engine.Wait(0.5f);
            screen = session.Run("screen");
            Assert.Contains("UNLOCK BY HIT LIST | page 2 |", screen);
            // Child 1 of the scroll object holds the page dots: the current page's dot has alpha 1
            // and the others 0.3.
            var dots = session.scene.shopScroll.transform.GetChild(1);
            Assert.Equal(1f, dots.GetChild(1).GetComponent<Image>().color.a, 2);
            Assert.Equal(0.3f, dots.GetChild(0).GetComponent<Image>().color.a, 2);
            var pages = session.scene.shopScroll.transform.GetChild(0);
            // A drag of 60 is too small to change page, so the pages must snap back to this x
            // position to one decimal place.
            float snapped = pages.position.x;
            session.Run("drag 60");
            Engine.Wait(0.5f);
            Assert.Equal(snapped, pages.position.x, 1);
            Assert.Contains("page 2", session.Run("screen"));

            session.Run("shop-close");
            Engine.Wait(2f);
            Assert.Contains("ScreenMain: PLAY", session.Run("screen"));
            Assert.True(camera.GetComponent<CameraFollow>().enabled);
            // After closing, following is re-enabled and the camera must return to within 0.05 of
            // its starting position.
            Assert.True((camera.position - followed).magnitude < 0.05f);
        }

        [Fact]
        public void Gun_TappingAnUnlockedGunEquipsAndSavesIt_ALockedOneCannotBeTapped()
        {
            var session = Play.Start();
            // Passing true equips the unlocked gun straight away, which the next assertion
            // confirms.
            Shop.UnlockGun("UZI", true);
            Assert.Equal("UZI", Player.gun.gunName);
            session.Run("shop");
            Engine.Wait(1f);
            session.Run("gun PISTOL");
            Assert.Equal("PISTOL", Player.gun.gunName);
            Assert.Equal("PISTOL", PlayerPrefs.GetString("lastSelectedGun"));
            // Only one Gun component may sit under the player, so equipping a gun replaces the
            // previous one instead of adding another.
            Assert.Single(Player.GetComponentsInChildren<Gun>());
            // RPG is locked, so tapping it must leave PISTOL equipped.
            session.Run("gun RPG");
            Assert.Equal("PISTOL", Player.gun.gunName);
            Assert.Equal("LASER", Shop.GetGun("LASER").gunName);
        }

        [Fact]
        public void RandomUnlock_NeedsTwoHundredFiftyCashAndALockedCashGun()
        {
            var session = Play.Start();
            // Cash starts at 0, and adding -1 must leave it at 0 rather than going negative.
            Cash.AddCash(-1);
            Assert.Equal(0, Cash.cashAmount);
            Cash.AddCash(249);
            session.Run("shop");
            Engine.Wait(1f);
            Assert.Contains("(random: disabled)", session.Run("screen"));
            // At 249, one short of the price, the random button does nothing and no cash is spent.
            session.Run("random");
            Assert.Equal(249, Cash.cashAmount);

            Cash.AddCash(1);
            // The button state is refreshed explicitly after cash changes before the test reads
            // the screen.
            Shop.UpdateRandomGunButton();
            Assert.Contains("(random)", session.Run("screen"));
            session.Run("random");
            Assert.Equal(0, Cash.cashAmount);
            var unlocked = Shop.cashItems.Where(i => i.unloked).Select(i => i.thisGun.gunPrefab.gunName).ToList();
            // PISTOL plus exactly one random gun: 250 - 250 = 0 cash left, and that new gun is
            // equipped.
            Assert.Equal(2, unlocked.Count);
            Assert.Contains(Player.gun.gunName, unlocked.Where(n => n != "PISTOL"));
            Assert.Contains("(random: disabled)", session.Run("screen"));

            // Once every cash gun is unlocked, a random unlock must spend nothing even with 300
            // cash available.
            foreach (var item in Shop.cashItems) item.Unlock(true);
            Cash.AddCash(300);
            Shop.UpdateRandomGunButton();
            Shop.UnlockRandom();
            Assert.Equal(300, Cash.cashAmount);
            Assert.Contains("(random: disabled)", session.Run("screen"));
        }

        [Fact]
        public void SavedProgress_UnlocksCashLevelAndLastGunComeBackAfterARestart()
        {
            string data = Play.NewDataDir();
            Play.Start(data);
            Shop.UnlockGun("SHOTGUN", true);
            Cash.AddCash(70);
            // Level index 2 is shown as "LEVEL 3" after the restart.
            GameManager.Instance.CurrentLevel = 2;
            // The save file stores each unlocked gun name in quotes followed by a comma.
            Assert.Contains("\"SHOTGUN\",", File.ReadAllText(Path.Combine(data, "guns_save.txt")));

            // Starting again with the same data directory must bring back the level, the cash, the
            // equipped gun and the unlocked state of each item.
            string screen = Play.Start(data).Run("screen");
            Assert.Contains("LevelDisplay: LEVEL 3", screen);
            Assert.Contains("CashDisplay: 70", screen);
            Assert.Contains("gun SHOTGUN", screen);
            Assert.True(Shop.gunShopItems.Single(i => i.thisGun.gunPrefab.gunName == "SHOTGUN").unloked);
            Assert.False(Shop.gunShopItems.Single(i => i.thisGun.gunPrefab.gunName == "UZI").unloked);
        }
    }
}
