/*
 * Keeps the run's score against the best score. AddScore gathers points into a pending amount
 * shown as "+N". CheckScore moves that amount into the total, updates the label, and switches to
 * the best-score color once the total passes bestScore. Show picks the color from that flag, and
 * every recoloring keeps each Text's own alpha.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Com.LorraRel.HitGun {
    public class ScoreDisplay : MonoBehaviour {
        private Animator _thisAnimator;

        [SerializeField]
        private Text _text;
        [SerializeField]
        private Text _textFX;
        [SerializeField]
        private Color _bestScoreColor;
        [SerializeField]
        private Color _normalColor;


        public int bestScore;
        public int currentScore;

        /// <summary>
        /// Pending points not yet in currentScore; only CheckScore resets them.
        /// </summary>
        private int _lastAddedScore;

        private bool _reachedBest;

        void Awake() {
            _thisAnimator = GetComponent<Animator>();
        }

        public void Setup(int bestScore) {
            _reachedBest = false;
            this.bestScore = bestScore;
            currentScore = 0;
            _text.text = currentScore.ToString();
            ApplyColor(_normalColor);
        }
        public void SetColor(Color bestScoreColor) {
            // Only the hue is taken; the serialized alpha is kept.
            bestScoreColor.a = _bestScoreColor.a;
            _bestScoreColor = bestScoreColor;
        }

        private void ApplyColor(Color color) {
            Color temp = color;
            temp.a = _text.color.a;
            _text.color = temp;

            temp.a = _textFX.color.a;
            _textFX.color = temp;
        }

        public void Show() {
            if (_reachedBest) {
                ApplyColor(_bestScoreColor);
            }else {
                ApplyColor(_normalColor);
            }

            _text.gameObject.SetActive(true);
        }

        public void Hide() {
            _text.gameObject.SetActive(false);
        }

        public void AddScore(int amount) {
            // Example: AddScore(2) then AddScore(3) before CheckScore show +2, then +5, and
            // CheckScore adds 5.
            _lastAddedScore += amount;
            _textFX.text = "+" + _lastAddedScore;
            _thisAnimator.SetBool("add_score", true);
        }

        private void CheckScore() {
            _thisAnimator.SetBool("add_score", false);
            currentScore += _lastAddedScore;
            _lastAddedScore = 0;
            _text.text = currentScore.ToString();

            // Strictly greater, so tying the best score does not count.
            if (currentScore > bestScore) {
                _reachedBest = true;
                ApplyColor(_bestScoreColor);
            }
        }
    }
}
