/*
 * Small rule checks: a boss dying when its health runs out, saved animation callbacks, the
 * geometry and shuffle helpers, a platform segment's stand point, and the serializable dictionary
 * with its key-value pairs.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LorraRel.HitGun;
using SceneStandIn;
using UnityEngine;
using Xunit;

namespace HitGun.Tests
{
    public class RuleTests
    {
        [Fact]
        public void LivingBase_HealthRunningOutKills()
        {
            Play.Start();
            var boss = Object.Instantiate(HitlistManager.Instance.hitLists[0].levels[0].boss);
            boss.MakeAlive();
            boss.TakeDamage(20f);
            Assert.True(boss.isAlive);
            // The boss starts with 30 health: 20 damage leaves 10, and the next 10 kills.
            Assert.Equal(10f, boss.health);
            boss.TakeDamage(10f);
            Assert.False(boss.isAlive);
        }

        [Fact]
        public void CallbackableBase_RunsSavedCallbacksOnceInSavedOrderSkippingNulls()
        {
            Play.Start();
            var display = UIManager.Instance.levelDisplay;
            var log = new List<int>();
            display.Hide(() => log.Add(1));
            display.Show(() => log.Add(2));
            UIManager.Instance.hitlistDisplay.Show(null);
            // After two animation ends the log reads 1 then 2, each callback run once and in the
            // order it was saved.
            display.OnAnimationEnd();
            display.OnAnimationEnd();
            Assert.Equal(new[] { 1, 2 }, log);
            // A saved null callback is skipped, and ending the animation leaves no delay set.
            UIManager.Instance.hitlistDisplay.OnAnimationEnd();
            Assert.False(GameManager.Instance.isDelay);
        }

        [Fact]
        public void Util_GeometryHelpersAndShuffle()
        {
            var crossing = Vector2.zero;
            var rising = new LinearFunction2D(new Vector2(0, 1), new Vector2(1, 3));
            // y = 2x + 1 and y = −x + 4 cross at (1, 3); y = 2x is parallel to the first, so no
            // crossing is reported.
            Assert.True(Util.IntersectionPoint(rising, new LinearFunction2D(new Vector2(0, 4), new Vector2(4, 0)), ref crossing));
            Assert.Equal(1f, crossing.x, 4);
            Assert.Equal(3f, crossing.y, 4);
            Assert.False(Util.IntersectionPoint(rising, new LinearFunction2D(new Vector2(0, 0), new Vector2(1, 2)), ref crossing));

            Assert.Equal(270f, Util.AngleOnPoint(new Vector2(1, 1), new Vector2(0, 1), new Vector2(2, 1)), 3);
            Assert.Equal(90f, Util.AngleOnPoint(Vector2.zero, new Vector2(0, 1), new Vector2(-1, 0)), 3);
            // From (1, 1) at angle 90 and distance 2 the point is (3, 1), so 90 degrees points
            // along +x.
            Vector2 point = Util.PointOnAngle(new Vector2(1, 1), 2f, 90f);
            Assert.Equal(3f, point.x, 4);
            Assert.Equal(1f, point.y, 4);
            // Pixel (50, 25) on a 100 by 100 image maps to UV (0.5, 0.25).
            Assert.Equal(new Vector2(0.5f, 0.25f).ToString(), Util.ConvertPixelsToUVCoordinates(50, 25, 100, 100).ToString());

            var list = Enumerable.Range(0, 50).ToList();
            Util.ShuffleList(ref list);
            Assert.Equal(Enumerable.Range(0, 50), list.OrderBy(i => i));
            // The same 50 numbers come back in a new order; an unchanged order after shuffling 50
            // items is possible but very unlikely.
            Assert.NotEqual(Enumerable.Range(0, 50), list);

            var mesh = Util.CreateCustomMesh(new[] { new Vector3(0, 0, 1), Vector3.zero, new Vector3(1, 0, 1), new Vector3(1, 0, 0) });
            // Four points give two triangles, (2, 0, 1) and (3, 2, 1).
            Assert.Equal(new[] { 2, 0, 1, 3, 2, 1 }, mesh.triangles);
            Assert.Equal(0f, mesh.uv[2].x, 4);

            Play.Start();
            var segment = new GameObject("segment").AddComponent<PlatformSegment>();
            segment.transform.position = new Vector3(1, 2, 3);
            segment.transform.localScale = new Vector3(1, 4, 1);
            // The stand point lifts the position by half the y scale: 2 + 4 / 2 = 4.
            Assert.Equal(new Vector3(1, 4, 3), segment.GetStandPoint());
        }

        [Fact]
        public void SerializableDictionary_RebuiltFromItsPairs_PairsCompareByKeyAndValue()
        {
            var clips = new[] { new AudioClip("a") };
            var dictionary = new StringClipDictionary();
            GameScene.Set(dictionary, "_pairs", new List<StringClipTuple>
            {
                new StringClipTuple("shot", clips),
                new StringClipTuple("coin", new AudioClip[0]),
                new StringClipTuple("shot", new AudioClip[0]),
            });
            dictionary["stale"] = clips;
            // Deserializing rebuilds the dictionary from _pairs alone: the stale entry goes, and
            // for the repeated key shot the later empty array wins.
            dictionary.OnAfterDeserialize();
            Assert.Equal(new[] { "shot", "coin" }, dictionary.Keys);
            Assert.Empty(dictionary["shot"]);
            dictionary["stale"] = clips;
            dictionary.OnBeforeSerialize();
            // Serializing first writes the current entries to the pairs, so stale survives the
            // rebuild.
            dictionary.OnAfterDeserialize();
            Assert.Same(clips, dictionary["stale"]);

            var pair = new SerializableKeyValuePair<string, int>("a", 1);
            Assert.True(pair.Equals(new SerializableKeyValuePair<string, int>("a", 1)));
            Assert.False(pair.Equals(new SerializableKeyValuePair<string, int>("a", 2)));
            Assert.Equal(new SerializableKeyValuePair<string, int>("a", 1).GetHashCode(), pair.GetHashCode());
            Assert.Equal("(Key: a, Value: 1)", pair.ToString());
        }
    }
}
