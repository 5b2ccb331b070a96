/*
 * Drives one gun cell in the shop. Setup fills in the sprite and name from a ScriptableGun, tints
 * the toggle by the gun's purchase type, and locks or unlocks the cell. Unlock also saves that
 * state through SaveManager and selects the cell when unlocking. Select turns the toggle on and
 * asks the owning ShopScroll to snap to this cell's page, and turning the toggle on reports the
 * gun to GameManager through OnValueChange. Show and Hide scale the cell with DOTween, first
 * killing any scale tween still running on it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Com.LorraRel.HitGun {
    [RequireComponent(typeof(Toggle))]
    public class GunShopItem : MonoBehaviour {
        [SerializeField]
        private Image _gunImage;
        [SerializeField]
        private Text _gunLabel;
        [SerializeField]
        private Button _buttonGunSelect;
        [SerializeField]
        private Color _disabledColor;
        [SerializeField]
        private Color _enabledColor;
        [SerializeField]
        private Toggle _thisToggle;
        [SerializeField]
        private Color _rewardedColor;
        [SerializeField]
        private Color _cashColor;
        [SerializeField]
        private Image _selectImage;
        [SerializeField]
        private ShopScroll _thisScroll;

        /// <summary>
        /// Mirrors the locked state last passed to Setup or Unlock; the toggle's interactable flag
        /// is kept equal to it.
        /// </summary>
        public bool unloked;

        public ScriptableGun thisGun;

        public void Setup(ScriptableGun thisGun, ShopScroll thisScroll, bool unlocked) {
            _thisScroll = thisScroll;
            this.thisGun = thisGun;
            _gunImage.sprite = thisGun.gunImage;
            _gunLabel.text = thisGun.gunPrefab.gunName;

            if (_thisToggle == null) {                              // так как Setup может быть вызван до Awake, а обращение к компоненту может вернуть нам null
                _thisToggle = GetComponent<Toggle>();
            }
            // Needs _thisToggle, so it must come after the lookup above.
            AssignColors();

            unloked = unlocked;
            _thisToggle.interactable = unlocked;
            _gunLabel.color = unlocked ? Color.white : _disabledColor;
            // The image is tinted exactly like the label, so the whole cell shows the same state.
            _gunImage.color = _gunLabel.color;
        }

        public void Unlock(bool unlocked) {
            // Written to the save, keyed by the gun name, before the view changes.
            SaveManager.Instance.SaveGun(thisGun.gunPrefab.gunName, unlocked);

            this.unloked = unlocked;

            _thisToggle.interactable = unlocked;
            _gunLabel.color = unlocked ? Color.white : _disabledColor;
            _gunImage.color = _gunLabel.color;

            if (unlocked)
                Select();
        }

        public void Show() {
            StopAction();
            transform.localScale = Vector3.zero;
            transform.DOScale(1, 0.2f);
        }

        public void Hide() {
            StopAction();
            transform.DOScale(0, 0.2f);
        }

        public void Select() {
            _thisToggle.isOn = true;
            // The parent is the page that ShopScroll.Setup moved this cell into, and its sibling
            // index is taken as that page's index in the scroll.
            _thisScroll.SetSelectedItem(transform.parent.GetComponent<RectTransform>(), transform.parent.GetSiblingIndex(), true);
        }

        private void StopAction() {
            if (DOTween.IsTweening(transform))
                DOTween.Kill(transform);
        }

        private void AssignColors() {
            if (thisGun.gunPrefab.purchaseType == PurchaseMethod.Reward) {
                // Any other purchase type keeps the serialized _enabledColor.
                _enabledColor = _rewardedColor;
            }
            else if (thisGun.gunPrefab.purchaseType == PurchaseMethod.Cash) {
                _enabledColor = _cashColor;
            }

            _selectImage.color = _enabledColor;
            // ColorBlock is a struct, so it is copied, changed and assigned back; editing
            // _thisToggle.colors in place would not reach the toggle.
            var colors = _thisToggle.colors;
            colors.normalColor = _enabledColor;
            colors.highlightedColor = _enabledColor;
            colors.pressedColor = _enabledColor;
            colors.disabledColor = _disabledColor;
            _thisToggle.colors = colors;
        }

        public void OnValueChange() {
            // Only the switch to on acts; a toggle switched off by its group does nothing here.
            if (_thisToggle.isOn) {
                GameManager.Instance.ChangePlayerGun(thisGun.gunPrefab.gameObject);
            }
        }
    }
}
