/*
 * Checks single features through a started session: how each gun fires, the sound switches and
 * their saving, theme changes, the camera framing, swapping the player skin, the frame-rate label
 * and the press-scaling button. AimWith starts a fresh session with the named gun unlocked and
 * waits until a shot can be fired. Flying counts only bullets that have left the gun, since a
 * loaded bullet stays parented under the barrel.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LorraRel.HitGun;
using SceneStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace HitGun.Tests
{
    public class GameTests
    {
        static GameManager Game => GameManager.Instance;

        static HitGunPlayer.Session AimWith(string gunName)
        {
            var session = Play.Start();
            GunShopManager.Instance.UnlockGun(gunName, true);
            session.Run("play");
            Assert.True(Play.WaitForAim());
            return session;
        }

        static Bullet[] Flying() => Object.FindObjectsOfType<Bullet>().Where(b => b.transform.parent == null).ToArray();

        [Fact]
        public void Guns_MultiShotAtItsInterval_ShotgunAtOnceWithSpread_RpgLoadedWhileAiming_TrailDrawsAimMesh()
        {
            var session = AimWith("UZI");
            Assert.Null(Game.player.gun.mainBarrel.GetComponentInChildren<Bullet>());
            Play.Shoot(session, null);
            Assert.Single(Flying());
            Engine.Wait(0.1f);
            // One UZI shot releases its bullets one at a time, about 0.1 seconds apart, so the
            // count grows from 1 to 3.
            Assert.Equal(2, Flying().Length);
            Engine.Wait(0.1f);
            Assert.Equal(3, Flying().Length);

            session = AimWith("SHOTGUN");
            Play.Shoot(session, null);
            var pellets = Flying();
            Assert.Equal(5, pellets.Length);
            // The five pellets leave at once and at least two point in different directions, which
            // shows the spread.
            Assert.True(pellets.Select(p => p.transform.forward.x).Distinct().Count() > 1);

            AimWith("RPG");
            // Unlike the UZI, the RPG holds a bullet under its barrel while aiming.
            Assert.NotNull(Game.player.gun.mainBarrel.GetComponentInChildren<Bullet>());

            AimWith("LASER");
            Engine.Step(10);
            var drawn = Game.aimMesh.mesh;
            Assert.True(drawn.vertices.Length >= 4);
            // A trail of n vertices makes n − 2 triangles, as a strip or fan would: 4 vertices
            // give 2 triangles.
            Assert.Equal(drawn.vertices.Length - 2, drawn.triangles.Length / 3);
            Engine.Step();
            // Unity's == reports a destroyed object as null, so the previous frame's aim mesh is
            // gone after one more step.
            Assert.True(drawn == null);
        }

        [Fact]
        public void Sound_MusicAndSfxSwitchesPersistAndGateGunSounds()
        {
            string data = Play.NewDataDir();
            var session = Play.Start(data);
            var audio = AudioManager.instance;
            var source = audio.GetComponent<AudioSource>();
            var clip = new AudioClip("bang");
            audio.PlaySfxSound("shoot");
            // A named sound effect plays one of its clips, here the clip shoot_1.
            Assert.Equal("shoot_1", AudioSource.played.Last().name);
            audio.PlayGunSound(clip);
            Assert.Same(clip, AudioSource.played.Last());

            session.Run("music");
            session.Run("sfx");
            Assert.False(source.enabled);
            audio.PlayGunSound(clip);
            audio.PlaySfxSound("shoot");
            // With sfx off neither call plays, so only the two earlier sounds are listed.
            Assert.Equal(2, AudioSource.played.Count);

            // A new session on the same data directory reads the saved switches back.
            Play.Start(data);
            Assert.False(AudioManager.instance.GetComponent<AudioSource>().enabled);
            Assert.Equal(0, PlayerPrefs.GetInt("sfxOn"));
            Play.Start(data).Run("music");
            // Turning music on again enables the source though sfx stays off, so the source's
            // enabled flag follows the music switch.
            Assert.True(AudioManager.instance.GetComponent<AudioSource>().enabled);
        }

        [Fact]
        public void Themes_NextThemeCyclesThroughAllFadingAndRecolouring_UpdateCurrentThemeReapplies()
        {
            Play.Start();
            var themes = ThemeManager.Instance;
            var levelText = UIManager.Instance.levelDisplay.levelText;
            var seen = new HashSet<float>();
            for (int i = 0; i < themes._allThemes.Length; i++)
            {
                themes.NextTheme();
                Engine.Wait(0.25f);
                // Shortly after NextTheme the fade image is mostly opaque; about 1.25 seconds in
                // it is clear again and the colours are swapped.
                Assert.True(CameraUtils.Instance.fadeImage.color.a > 0.5f);
                Engine.Wait(1f);
                Assert.Equal(0f, CameraUtils.Instance.fadeImage.color.a, 2);
                var theme = themes._allThemes[themes._shuffledThemeIndexes[i]];
                Assert.Equal(theme.backgroundColor.b, levelText.color.b, 3);
                Assert.Equal(theme.platformTopColor.r, UIManager.Instance.levelDisplay.levelFiller.color.r, 3);
                Assert.Equal(theme.platformTopColor.g, UIManager.Instance.screenEnd.GetComponentInChildren<Text>().color.g, 3);
                seen.Add(levelText.color.b);
            }
            // Each theme has a distinct background blue, so the set shows that one full pass
            // visits every theme.
            Assert.Equal(themes._allThemes.Length, seen.Count);

            levelText.color = Color.white;
            themes.UpdateCurrentTheme();
            Engine.Wait(1.5f);
            Assert.Equal(themes._allThemes[themes._shuffledThemeIndexes[2]].backgroundColor.b, levelText.color.b, 3);
        }

        [Fact]
        public void Camera_FollowsAndZoomsOnTheTwoNewestPlatforms_SetStartPositionAndSizeSnaps()
        {
            var session = Play.Start();
            session.Run("play");
            Assert.True(Play.WaitForAim());
            Engine.Wait(2f);
            var camera = Camera.main;
            Vector3 a = Game.platforms[0].transform.position, b = Game.platforms[1].transform.position;
            Vector3 middle = (a + b) / 2f;
            // The camera sits 10 units back along x from the midpoint of the two platforms and
            // level with it in z.
            Assert.Equal(middle.x - 10f, camera.transform.position.x, 1);
            Assert.Equal(middle.z, camera.transform.position.z, 1);
            Vector3 screenA = camera.WorldToScreenPoint(a), screenB = camera.WorldToScreenPoint(b);
            Assert.InRange(screenA.x, 0f, Screen.width);
            Assert.InRange(screenB.x, 0f, Screen.width);
            float size = camera.orthographicSize;

            Game.SetCameraTargets(new[] { Game.platforms[0].transform });
            var follow = camera.GetComponent<CameraFollow>();
            // Turned off so its own update does not move the camera after the snap.
            follow.enabled = false;
            follow.SetStartPositionAndSize();
            Assert.Equal(a.x - 10f, camera.transform.position.x, 3);
            Assert.Equal(60f, camera.transform.position.y, 3);
            // With only one platform to frame, the size is at least the minimum and at least half
            // a unit below the two-platform size.
            Assert.InRange(camera.orthographicSize, follow.m_MinSize, size - 0.5f);
        }

        [Fact]
        public void Skin_ChangePlayerSkinPutsThatPrefabInPlaceWithTheSameGun()
        {
            var session = Play.Start();
            GunShopManager.Instance.UnlockGun("UZI", true);
            var old = Game.player;
            Vector3 stand = old.transform.position;
            Game.ChangePlayerSkin(1);
            Engine.Step();
            // The old player is destroyed by the next frame; Unity's == then reports it as null.
            Assert.True(old == null);
            Assert.StartsWith("Player_Skin2", Game.player.name);
            Assert.Equal(stand, Game.player.transform.position);
            Assert.Equal("UZI", Game.player.gun.gunName);
            Assert.True(Game.player.isAlive);
            session.Run("play");
            Assert.True(Play.WaitForAim());
            Play.Shoot(session, false);
            // A body hit with the new skin still scores one point.
            Assert.True(Engine.WaitUntil(() => UIManager.Instance.scoreDisplay.currentScore == 1, 3));
        }

        [Fact]
        public void Fps_OnGuiLabelsTheSmoothedFrameRate()
        {
            var session = Play.Start();
            Assert.Contains("FPS: 60", session.Run("screen"));
        }

        [Fact]
        public void ButtonScale_GrowsWhileHeldShrinksOnReleaseAndClicksOnlyWhenEnabled()
        {
            var session = Play.Start();
            var button = session.scene.random.GetComponent<ButtonScale>();
            session.scene.random.SetActive(true);
            Engine.Step();
            // The click below spends 250, so this gives it the cash; the balance then returns to
            // 0.
            UIManager.Instance.cashDisplay.AddCash(250);
            button.Enable(true);
            Assert.True(button.GetComponent<Image>().raycastTarget);
            button.OnPointerDown(null);
            Engine.Wait(0.2f);
            // Holding scales the button to 1.2; leaving it or releasing it scales it back to 1.
            Assert.Equal(1.2f, button.transform.localScale.x, 3);
            button.OnPointerExit(null);
            Engine.Wait(0.2f);
            Assert.Equal(1f, button.transform.localScale.x, 3);
            button.OnPointerDown(null);
            button.OnPointerUp(null);
            Engine.Wait(0.2f);
            Assert.Equal(1f, button.transform.localScale.x, 3);

            button.Enable(false);
            Assert.False(button.GetComponent<Image>().raycastTarget);
            button.OnPointerDown(null);
            button.OnPointerClick(null);
            Engine.Wait(0.2f);
            // Disabled, it neither grows on press nor spends cash on click.
            Assert.Equal(1f, button.transform.localScale.x, 3);
            Assert.Equal(250, UIManager.Instance.cashDisplay.cashAmount);
            button.Enable(true);
            button.OnPointerClick(null);
            Assert.Equal(0, UIManager.Instance.cashDisplay.cashAmount);
        }
    }
}
