/*
 * Keeps the player's cash in PlayerPrefs under "cashAmount", mirrors it in the public cashAmount
 * field and shows it as text; Setup must run first to load the stored value into the field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.LorraRel.HitGun
{
    public class CashDisplay : MonoBehaviour
    {
        public int cashAmount;
        [SerializeField]
        private Text _text = null;
        [SerializeField]
        private Image _cashIcon = null;

        /// <summary>
        /// The get reads straight from PlayerPrefs each time; the set updates both the field and
        /// the stored value.
        /// </summary>
        private int CashAmount
        {
            get
            {
                return PlayerPrefs.GetInt("cashAmount", 0);
            }
            set
            {
                this.cashAmount = value;
                PlayerPrefs.SetInt("cashAmount", this.cashAmount);
            }
        }

        public void Setup()
        {
            this.cashAmount = this.CashAmount;
            this.UpdateUI();
        }

        private void UpdateUI()
        {
            this._text.text = this.cashAmount.ToString();
        }

        public void Show()
        {
            this._text.gameObject.SetActive(true);
            this._cashIcon.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this._text.gameObject.SetActive(false);
            this._cashIcon.gameObject.SetActive(false);
        }

        public void AddCash(int amount)
        {
            // Checked against the cached field, so with 200 cash a change of -250 is dropped
            // rather than going negative.
            if (this.cashAmount + amount < 0)
            {
                return;
            }
            this.CashAmount += amount;
            this.UpdateUI();
        }
    }
}
