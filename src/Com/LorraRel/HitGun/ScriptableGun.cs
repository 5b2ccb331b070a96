/*
 * Editor-created asset pairing a Gun prefab with the sprite that pictures it.
 */
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    [CreateAssetMenu(fileName = "Shop Gun", menuName = "Scriptable Objects/Shop Gun")]
    public class ScriptableGun : ScriptableObject
    {
        public Gun gunPrefab;
        public Sprite gunImage;
    }
}
