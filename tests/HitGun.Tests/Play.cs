using System.IO;
using Com.LorraRel.HitGun;
using HitGunPlayer;
using SceneStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HitGun.Tests
{
    /// <summary>Drives the game through the start program's session, as a player would.</summary>
    static class Play
    {
        public static string NewDataDir() => Directory.CreateTempSubdirectory("hitgun").FullName;

        public static Session Start(string dataDir = null) => new Session(dataDir ?? NewDataDir());

        static GameManager Game => GameManager.Instance;

        /// <summary>The living target, once it stands on the newest platform and that has risen.</summary>
        public static GunHolder Target()
        {
            GunHolder target = Game.boss != null && Game.boss.isAlive ? Game.boss : Game.enemy != null && Game.enemy.isAlive ? Game.enemy : null;
            if (target == null || Game.platforms == null) return null;
            Transform platform = Game.platforms[Game.platforms.Count - 1].transform;
            bool standing = (target.transform.position - platform.position).sqrMagnitude < 1e-4f && !DG.Tweening.DOTween.IsTweening(platform);
            return standing ? target : null;
        }

        /// <summary>True when a shot now would hit the target's head (perfect), its body, or nothing (null).</summary>
        public static bool AimHits(bool? perfect)
        {
            var player = Game.player;
            if (!player.isControllable || Target() == null) return false;
            bool hit = Physics.Raycast(player.gun.mainBarrel.position, player.gun.mainBarrel.forward, out RaycastHit h, 100f, 1 << GameScene.CharacterLayer);
            if (perfect == null) return !hit;
            return hit && h.collider.GetComponentInParent<LivingBase>() == Target() && (h.collider.tag == "Perfect") == perfect;
        }

        /// <summary>Waits for the aim to sweep onto the head, the body or past the target, then taps.</summary>
        public static void Shoot(Session session, bool? perfect)
        {
            Assert.True(Engine.WaitUntil(() => AimHits(perfect)), "the aim never reached the spot");
            session.Run("tap");
        }

        /// <summary>Waits until the player can shoot again, or the game leaves the round.</summary>
        public static bool WaitForAim(float seconds = 20f) => Engine.WaitUntil(() => Game.player.isControllable && Target() != null, seconds);
    }
}
