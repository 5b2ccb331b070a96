/*
 * Holds references to the UI screens and displays, reached by other classes through the static
 * Instance set in Awake, and handles the menu buttons. Each button does nothing while
 * GameManager.Instance.isDelay is set. Otherwise it starts the game, opens or closes the gun shop
 * or hit list, or replays.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Com.LorraRel.HitGun
{
    public class UIManager : MonoBehaviour
    {
        public LevelDisplay levelDisplay;
        public BossDisplay bossDisplay;
        public PerfectShotDisplay perfectShotDisplay;
        public ScoreDisplay scoreDisplay;
        public HitlistDisplay hitlistDisplay;
        public CashDisplay cashDisplay;
        public ScreenEnd screenEnd;
        public ScreenMain screenMain;
        public ScreenGunShop screenGunShop;
        public ScreenReward screenReward;
        public static UIManager Instance;
        public Transform levelInfo;

        private void Awake()
        {
            UIManager.Instance = this;
        }

        public void Button_Play()
        {
            if (GameManager.Instance.isDelay)
            {
                return;
            }
            GameManager.Instance.StartGame();
        }

        public void Button_Replay()
        {
            if (GameManager.Instance.isDelay)
            {
                return;
            }
            // Replay runs from the callback passed to the end screen's Hide, not right away.
            this.screenEnd.Hide(delegate
            {
                GameManager.Instance.Replay();
            });
        }

        public void Button_Gun_Shop_Open()
        {
            if (GameManager.Instance.isDelay)
            {
                return;
            }
            this.screenGunShop.Show(null);
        }

        public void Button_Gun_Shop_Close()
        {
            if (GameManager.Instance.isDelay)
            {
                return;
            }
            this.screenGunShop.Hide(null);
        }

        public void Button_Hit_List_Open()
        {
            if (GameManager.Instance.isDelay)
            {
                return;
            }
            this.hitlistDisplay.Show();
        }

        public void Button_Hit_List_Close()
        {
            if (GameManager.Instance.isDelay)
            {
                return;
            }
            this.hitlistDisplay.Hide();
        }
    }
}
