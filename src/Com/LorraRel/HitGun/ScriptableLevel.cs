/*
 * Asset describing one level: its boss and boss sprite, the enemy count and the platform distance
 * bounds.
 */
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    [CreateAssetMenu(fileName = "Level", menuName = "Scriptable Objects/Level")]
    public class ScriptableLevel : ScriptableObject
    {
        public Boss boss;
        public Sprite bossImage;
        public int enemyCount;
        public float minPlatformDistance;
        public float maxPlatformDistance;
    }
}
