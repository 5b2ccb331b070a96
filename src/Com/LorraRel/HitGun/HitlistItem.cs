/*
 * Represents one boss row of a hit list. Setup shows the image and name with the execution mark
 * hidden, and Execute sets wasExecuted and shows the mark.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.LorraRel.HitGun {
    public class HitlistItem : MonoBehaviour {
        [SerializeField]
        private Image _bossImage;
        [SerializeField]
        private Text _bossText; 

        [SerializeField]
        private Image _executionImage;

        public bool wasExecuted;
        /// <summary>
        /// Matched by HitlistDisplay.OnBossExecuted to find the rows for a killed boss.
        /// </summary>
        public string bossName;

        public void Setup(Sprite bossImage, string bossName) {
            _executionImage.gameObject.SetActive(false);
            this.bossName = bossName;
            _bossImage.sprite = bossImage;
            _bossText.text = bossName;
        }

        public void Execute() {
            wasExecuted = true;
            _executionImage.gameObject.SetActive(true);
        }
    }
}
