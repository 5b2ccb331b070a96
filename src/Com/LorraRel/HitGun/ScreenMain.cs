/*
 * Main menu screen that wraps ScreenBase's show and hide, with GameManager.isDelay raised
 * meanwhile. The play button comes back only after the show finishes and goes off as soon as
 * hiding starts.
 */
using System;
using UnityEngine;

namespace Com.LorraRel.HitGun {
    public class ScreenMain : ScreenBase {
        [SerializeField]
        private GameObject _button_play;

        public override void Show(Action callBack = null) {
            GameManager.Instance.isDelay = true;

            base.Show(() => {
                // The caller's callback runs before the play button returns and isDelay is
                // cleared.
                if (callBack != null)
                    callBack();

                _button_play.SetActive(true);
                GunShopManager.Instance.UpdateRandomGunButton();
                GameManager.Instance.isDelay = false;
            });
        }

        public override void Hide(Action callBack = null) {
            GameManager.Instance.isDelay = true;
            _button_play.SetActive(false);
            // A caller that hands in a callback keeps isDelay raised and clears it when its own
            // chain ends.
            base.Hide(() => {
                if (callBack != null)
                    callBack();
                else
                    GameManager.Instance.isDelay = false;
            });
        }
    }
}
