/*
 * Assembles platforms at runtime from slab prefabs placed under an empty parent that carries a
 * Platform component, and exposes the shared move curve that Platform tweens use. Each slab is
 * stretched in Y to its configured height and stacked below the parent's origin, so the parent's
 * position marks the platform's top.
 */
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class PlatformGenerator : MonoBehaviour
    {
        [SerializeField]
        private float _platformHeight;
        [SerializeField]
        private float _topPlatformHeight;
        [SerializeField]
        private GameObject _platformTopPrefab = null;
        [SerializeField]
        private GameObject _platformBottomPrefab = null;
        public float platformScale;
        public float pathPlatformWidth;
        public float pathPlatformGap;
        public AnimationCurve moveCurve;
        public static PlatformGenerator Instance = null;

        private void Awake()
        {
            PlatformGenerator.Instance = this;
        }

        public Platform CreatePathPlatform(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            GameObject pathObj = new GameObject("path_platform");
            Platform pathPlatform = pathObj.AddComponent<Platform>();

            // Kept at the origin with no rotation or scale while children are created, so the
            // world positions passed to Instantiate land as local offsets.
            pathObj.transform.position = Vector3.zero;

            GameObject platformBottom = UnityEngine.Object.Instantiate(this._platformBottomPrefab, new Vector3(0f, -this._platformHeight / 2f, 0f), Quaternion.identity, pathObj.transform);
            platformBottom.transform.localScale = new Vector3(1f, this._platformHeight, 1f);

            pathObj.transform.position = position;
            pathObj.transform.rotation = rotation;
            pathPlatform.transform.localScale = scale;
            return pathPlatform;
        }

        public Platform CreatePlatform(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            GameObject platformObj = new GameObject("platform");
            Platform platform = platformObj.AddComponent<Platform>();

            platformObj.transform.position = Vector3.zero;

            GameObject platformTop = UnityEngine.Object.Instantiate(this._platformTopPrefab, new Vector3(0f, -this._topPlatformHeight / 2f, 0f), Quaternion.identity, platformObj.transform);
            platformTop.transform.localScale = new Vector3(1f, this._topPlatformHeight, 1f);

            // Placed below the top slab: with top height 1 and height 10, the top spans 0 to -1
            // and this slab -1 to -11, treating each slab's Y scale as its height.
            GameObject platformBottom = UnityEngine.Object.Instantiate(this._platformBottomPrefab, new Vector3(0f, -this._platformHeight / 2f - this._topPlatformHeight, 0f), Quaternion.identity, platformObj.transform);
            platformBottom.transform.localScale = new Vector3(1f, this._platformHeight, 1f);
            
            platformObj.transform.position = position;
            platformObj.transform.rotation = rotation;
            // Applied last, so it scales the whole stack, slab offsets included.
            platform.transform.localScale = scale;
            return platform;
        }
    }
}
