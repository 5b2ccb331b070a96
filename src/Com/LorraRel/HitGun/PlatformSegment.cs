/*
 * Gives the point half the segment's local Y scale above its centre, for standing on it.
 */
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class PlatformSegment : MonoBehaviour
    {
        public Vector3 GetStandPoint()
        {
            return new Vector3(transform.position.x, transform.position.y + transform.localScale.y / 2f, transform.position.z);
        }
    }
}
