/*
 * Opens and closes the gun shop. Show hides the level display, hides the main screen, moves the
 * camera into shop mode and only then shows this screen, marking the shop open and clearing
 * GameManager.isDelay at the end. Hide reverses this, closing the shop state before its own
 * animation starts.
 */
using System;
using UnityEngine;

namespace Com.LorraRel.HitGun {
    public class ScreenGunShop : ScreenBase {

        public override void Show(Action callBack = null) {
            GameManager.Instance.isDelay = true;

            UIManager.Instance.levelDisplay.Hide();
            // A callback is passed, so the main screen leaves isDelay raised for this chain to
            // clear.
            UIManager.Instance.screenMain.Hide(() => {
                CameraUtils.Instance.ShopMode(
                () => {

                    base.Show(() => {
                        GunShopManager.Instance.shopIsOpen = true;
                        GunShopManager.Instance.ActiveButton();
                        GameManager.Instance.isDelay = false;

                        if (callBack != null)
                            callBack();
                    });

                });
            });

            // Called right after the chain starts, not from inside any of its callbacks.
            GunShopManager.Instance.UpdateRandomGunButton();
        }

        public override void Hide(Action callBack = null) {
            GameManager.Instance.isDelay = true;
            // Shop state and buttons are switched off at once, before the hide animation.
            GunShopManager.Instance.shopIsOpen = false;
            GunShopManager.Instance.HideButtons();
            base.Hide(() => {
                // Cleared first: the main screen's Show raises it again until it has finished.
                GameManager.Instance.isDelay = false;
                UIManager.Instance.screenMain.Show();
                UIManager.Instance.levelDisplay.Show();
                CameraUtils.Instance.NormalMode();

                if (callBack != null)
                    callBack();
            });
        }
    }
}
