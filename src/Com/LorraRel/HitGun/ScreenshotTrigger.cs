/*
 * Declares an empty component with no behavior of its own.
 */
using UnityEngine;

namespace Com.LorraRel.HitGun {
    public class ScreenshotTrigger : MonoBehaviour {
	}
}
