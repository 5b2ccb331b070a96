/*
 * End-of-run screen that fills in the best score and level and recolors the best score texts. It
 * wraps ScreenBase's show and hide so GameManager.isDelay stays raised for the whole transition.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Com.LorraRel.HitGun {
    public class ScreenEnd : ScreenBase
    {

        [SerializeField]
        private Text _bestScore;
        [SerializeField]
        private Text _bestScoreLabel;
        [SerializeField]
        private Text _Level;

        public void SetColors(Color bestColor)
        {
            // Each text keeps its own alpha; only the hue of bestColor is used.
            bestColor.a = _bestScore.color.a;
            _bestScore.color = bestColor;
            bestColor.a = _bestScoreLabel.color.a;
            _bestScoreLabel.color = bestColor;
        }

        public void Show(int bestScore, int level, Action callBack = null)
        {
            GameManager.Instance.isDelay = true;
            _bestScore.text = bestScore.ToString();
            _Level.text = "LEVEL " + level.ToString();
            // The caller's callback runs before isDelay is cleared.
            base.Show(() => { if (callBack != null) callBack();
                                GameManager.Instance.isDelay = false;
            });
        }

        public override void Hide(Action callBack = null)
        {
            GameManager.Instance.isDelay = true;
            base.Hide(() => { if (callBack != null) callBack(); GameManager.Instance.isDelay = false; });
        }
    }
}
