/*
 * Asset holding an ordered set of level assets; ContainsLevel matches by Unity object equality, so
 * only the same asset counts, and an empty array gives false.
 */
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    [CreateAssetMenu(fileName = "Hit List", menuName = "Scriptable Objects/Hit List")]
    public class ScriptableHitlist : ScriptableObject
    {
        public ScriptableLevel[] levels;

        public bool ContainsLevel(ScriptableLevel level)
        {
            foreach (ScriptableLevel scriptableLevel in levels)
            {
                if (scriptableLevel == level)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
