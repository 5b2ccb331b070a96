/*
 * Shows one hit list. Setup rebuilds the row objects from a ScriptableHitlist and marks the levels
 * before the current one as done. OnBossExecuted ticks rows by boss name. IsComplited reports
 * whether every row is done and, if so, swaps the close button for the claim button, and OnClaim
 * then hides the panel and asks RewardManager for the reward. Show and Hide drive an Animator bool
 * and set GameManager.isDelay while the animation runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Com.LorraRel.HitGun {
    public class HitlistDisplay : CallbackableBase {
        public GameObject hitlistItemPrefab; // ссылка на префаб пункта списка боссов для уничтожения
        public Transform hitlistContainer;
        public List<HitlistItem> listItems;
        public Text hitlistLabel;

        public Button buttonClaim;
        public GameObject buttonClose;

        private Animator _thisAnimator;

        void Awake() {
            _thisAnimator = GetComponent<Animator>();
        }

        /// <summary>
        /// Argument-free overloads: a call with no arguments binds here rather than to the
        /// optional-parameter versions below.
        /// </summary>
        public void Show() {
            Show(null);
        }

        public void Hide() {
            Hide(null);
        }

        public void Show(Action callBack = null) {
            GameManager.Instance.isDelay = true;
            if (!_thisAnimator.enabled)                 // часто может возникать кейс когда мы запускаем анимацию, выключаем объект, противоположная анимация не проигрывается из-за выключания объекта
                _thisAnimator.enabled = true;           // было принято решение отключать анимацию при её закрытии

            _thisAnimator.SetBool("visible", true);
            // The first entry turns the Animator off again and clears isDelay; the caller's
            // callback, which may be null, is queued after it.
            SaveCallBacks(new Action[] {
            	delegate() {
					_thisAnimator.enabled = false;
            		GameManager.Instance.isDelay = false;
                }, callBack
			});
        }

        public void Hide(Action callBack = null) {
            GameManager.Instance.isDelay = true;
            if (!_thisAnimator.enabled)
                _thisAnimator.enabled = true;

            _thisAnimator.SetBool("visible", false);
            SaveCallBacks(new Action[] {
            	delegate() {
					_thisAnimator.enabled = false;
            		GameManager.Instance.isDelay = false;
                }, callBack
			});
        }

        public void ShowClaim() {
            buttonClaim.gameObject.SetActive(true);
            buttonClose.SetActive(false);
        }

        public void OnClaim() {
            buttonClaim.gameObject.SetActive(false);
            buttonClose.SetActive(true);
            Hide();
            // The claim button is swapped back to close before the reward is given, so the panel
            // reopens in its normal state.
            RewardManager.Instance.GiveReward();
        }

        public void Setup(ScriptableHitlist list, int listNumber, ScriptableLevel currentLevel = null) {
            Clear();
            hitlistLabel.text = "HIT LIST # " + listNumber;
            // True while the loop is still before currentLevel, and rows built in that stretch are
            // marked executed. Example: levels A, B, C with currentLevel B give A executed and B,
            // C open. With no currentLevel none are marked, and a currentLevel not in the list
            // marks all three.
            bool cratedFirstNextBoss = currentLevel != null;

            for (int i = 0; i < list.levels.Length; i++) {
                if (list.levels[i] == currentLevel)
                    cratedFirstNextBoss = false;

                CreateHitlistItem(list.levels[i].bossImage, list.levels[i].boss.bossName, cratedFirstNextBoss);
            }
        }

        public void OnBossExecuted(string bossName) {

            foreach (HitlistItem item in listItems) {
                // Every open row with that name is marked, so rows sharing a boss name are all
                // ticked at once.
                if (!item.wasExecuted && item.bossName == bossName) {
                    item.Execute();
                }
            }
        }

        public bool IsComplited() {

            foreach (HitlistItem item in listItems) {
                if (!item.wasExecuted)
                    return false;
            }

            // A complete list also shows the claim button; an empty list counts as complete.
            ShowClaim();
            return true;
        }

        private void CreateHitlistItem(Sprite bossImage, string bossName, bool wasExecuted) {
            HitlistItem item = Instantiate(hitlistItemPrefab).GetComponent<HitlistItem>();
            item.transform.SetParent(hitlistContainer);
            // Reset after reparenting, since SetParent keeps the world scale by default and would
            // otherwise leave the local scale changed under a scaled container.
            item.transform.localScale = Vector3.one;
            item.Setup(bossImage, bossName);
            listItems.Add(item);

            if (wasExecuted)
                item.Execute();
        }

        private void Clear() {
            foreach (HitlistItem item in listItems) {
                // Destroy takes effect at the end of the frame, but the list is emptied right
                // away.
                Destroy(item.gameObject);
            }

            listItems.Clear();
        }
    }
}
