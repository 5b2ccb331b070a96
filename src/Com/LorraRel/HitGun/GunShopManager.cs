/*
 * Builds and tracks the gun shop. Each ScriptableGun in shopGuns is paired by index with a
 * GunShopItem, set up with its saved unlock state, and sorted into the cash-bought or
 * reward-bought list. The random-unlock button spends 250 cash on a random locked cash gun, and
 * its enabled look follows the same test of 250 cash plus any locked cash gun. ActiveButton picks
 * which bottom control shows for the scroll page in view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Com.LorraRel.HitGun
{
    public class GunShopManager : MonoBehaviour
    {
        [SerializeField]
        private GunShopItem[] _shopGunItems = null;
        [SerializeField]
        private ButtonScale _buttonRandomGun = null;
        [SerializeField]
        private Image _buttonRandomImage = null;
        [SerializeField]
        private Text _unlockByHitlist = null;
        [SerializeField]
        private Image _gunShopIcon = null;
        [SerializeField]
        private GameObject _disabledImage = null;
        public GameObject shopGunItemPrefab = null;
        public ScriptableGun[] shopGuns;
        public ShopScroll shopGunScroll;
        public List<GunShopItem> gunShopItems;
        public List<GunShopItem> cashItems;
        public List<GunShopItem> rewardItems;
        [SerializeField]
        private List<int> _rewardPages;
        [SerializeField]
        private List<int> _cashPages;
        public bool shopIsOpen;
        public static GunShopManager Instance = null;

        private void Awake()
        {
            GunShopManager.Instance = this;
            this.ReadShopItems();
        }

        /// <summary>
        /// Needs _shopGunItems to hold at least as many entries as shopGuns and
        /// SaveManager.Instance to be loaded already, so SaveManager's Awake has to run before this
        /// one; IsUnlocked throws for a gun name it does not know.
        /// </summary>
        private void ReadShopItems()
        {
            this.gunShopItems.Clear();
            this.rewardItems.Clear();
            this.cashItems.Clear();
            for (int i = 0; i < this.shopGuns.Length; i++)
            {
                GunShopItem shopItem = this._shopGunItems[i].GetComponent<GunShopItem>();
                this.gunShopItems.Add(shopItem);
                shopItem.Setup(this.shopGuns[i], this.shopGunScroll, SaveManager.Instance.IsUnlocked(this.shopGuns[i].gunPrefab.gunName));
                // Items with any other purchase type stay only in gunShopItems.
                if (shopItem.thisGun.gunPrefab.purchaseType == PurchaseMethod.Cash)
                {
                    this.cashItems.Add(shopItem);
                }
                else if (shopItem.thisGun.gunPrefab.purchaseType == PurchaseMethod.Reward)
                {
                    this.rewardItems.Add(shopItem);
                }
            }
        }

        public void CreateShopItems()
        {
            // Replaces the serialized item array with fresh prefab instances, one per shop gun, so
            // ReadShopItems can index the two arrays together; the scroll receives their
            // transforms in the same order.
            this._shopGunItems = new GunShopItem[this.shopGuns.Length];
            Transform[] itemTransforms = new Transform[this.shopGuns.Length];
            for (int i = 0; i < this.shopGuns.Length; i++)
            {
                GameObject itemObject = Instantiate(this.shopGunItemPrefab);
                this._shopGunItems[i] = itemObject.GetComponent<GunShopItem>();
                itemTransforms[i] = itemObject.transform;
            }
            this.shopGunScroll.Setup(itemTransforms);
        }

        public void UpdateRandomGunButton()
        {
            List<GunShopItem> lockedItems = new List<GunShopItem>();
            foreach (GunShopItem gunShopItem in this.cashItems)
            {
                if (!gunShopItem.unloked)
                {
                    lockedItems.Add(gunShopItem);
                }
            }
            // Uses the same 250 price that UnlockRandom charges.
            bool canUnlockRandom = UIManager.Instance.cashDisplay.cashAmount >= 250 && lockedItems.Count != 0;
            this._gunShopIcon.color = canUnlockRandom ? this._buttonRandomImage.color : Color.white;
            // Sets the field directly rather than through Enable, so the button's raycast target
            // is left as it was and only its handlers stop reacting.
            this._buttonRandomGun.buttonEnabled = canUnlockRandom;
            this._disabledImage.SetActive(!canUnlockRandom);
        }

        public void ActiveButton()
        {
            if (!this.shopIsOpen)
            {
                return;
            }
            int selectedIndex = this.shopGunScroll.selectedIndex;
            // A page listed in both lists is treated as a cash page; a page in neither list leaves
            // both controls as they were.
            if (this._cashPages.Contains(selectedIndex))
            {
                this._buttonRandomGun.gameObject.SetActive(true);
                this._unlockByHitlist.gameObject.SetActive(false);
                return;
            }
            if (this._rewardPages.Contains(selectedIndex))
            {
                this._buttonRandomGun.gameObject.SetActive(false);
                this._unlockByHitlist.gameObject.SetActive(true);
            }
        }

        public void HideButtons()
        {
            this._unlockByHitlist.gameObject.SetActive(false);
            this._buttonRandomGun.gameObject.SetActive(false);
        }

        public void UnlockGun(string gunName, bool unlocked)
        {
            // Find returns null when no item has that gun name, and the call then throws.
            this.gunShopItems.Find(x => x.thisGun.gunPrefab.gunName == gunName).Unlock(unlocked);
        }

        public Gun GetGun(string gunName)
        {
            return this.gunShopItems.Find(x => x.thisGun.gunPrefab.gunName == gunName).thisGun.gunPrefab;
        }

        public void UnlockRandom()
        {
            if (UIManager.Instance.cashDisplay.cashAmount < 250)
            {
                return;
            }
            List<GunShopItem> lockedItems = new List<GunShopItem>();
            foreach (GunShopItem gunShopItem in this.cashItems)
            {
                if (!gunShopItem.unloked)
                {
                    lockedItems.Add(gunShopItem);
                }
            }
            if (lockedItems.Count == 0)
            {
                return;
            }
            // The upper bound of the integer Range is exclusive, so any index from 0 to Count-1
            // can come up.
            GunShopItem randomItem = lockedItems[UnityEngine.Random.Range(0, lockedItems.Count)];
            randomItem.Unlock(true);
            randomItem.Select();
            // Charged after the gun is unlocked and selected; the button refresh then disables it
            // once cash drops below 250 or no locked cash gun remains.
            UIManager.Instance.cashDisplay.AddCash(-250);
            this.UpdateRandomGunButton();
        }
    }
}
