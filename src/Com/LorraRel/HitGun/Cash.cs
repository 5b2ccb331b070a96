/*
 * A cash pickup: Drop places it, grows it from zero scale, and tweens it outward along an arc
 * shaped by _dropCurve. Any trigger contact afterwards adds its stored amount to the game
 * manager's cash and destroys it.
 */
using UnityEngine;
using DG.Tweening;

namespace Com.LorraRel.HitGun
{
    public class Cash : MonoBehaviour
    {
        [SerializeField]
        private float _dropDuration = 0;
        [SerializeField]
        private AnimationCurve _dropCurve = null;
        [SerializeField]
        private int _cashAmount = 0;

        public void Drop(int cashAmount, Vector3 startPosition)
        {
            _cashAmount = cashAmount;
            transform.localScale = Vector3.zero;
            transform.position = startPosition;
            transform.rotation = Quaternion.Euler(0, Random.Range(0f, 90f), 0);
            // Util.PointOnAngle works on the (x, z) plane; its x and y become the world x and z
            // targets. The integer Random.Range gives a whole angle from 0 to 359.
            Vector2 endPosition = Util.PointOnAngle(new Vector2(startPosition.x, startPosition.z), 0.5f, Random.Range(0, 360));
            Sequence sq = DOTween.Sequence();
            // All four tweens start at time 0. The scale reaches 0.5 halfway through
            // _dropDuration, and the position keeps moving until the end.
            sq.Insert(0, transform.DOScale(0.5f, _dropDuration / 2))
            .Insert(0, transform.DOMoveX(endPosition.x, _dropDuration))
            .Insert(0, transform.DOMoveZ(endPosition.y, _dropDuration))
            .Insert(0, transform.DOMoveY(startPosition.y + 0.1f, _dropDuration).SetEase(_dropCurve));
        }

        private void OnTriggerEnter(Collider other)
        {
            // No filter is applied, so any collider entering the trigger collects the cash.
            GameManager.Instance.AddCash(_cashAmount);
            Destroy(gameObject);
        }
    }
}
