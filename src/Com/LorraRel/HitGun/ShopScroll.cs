/*
 * Runs the paged gun shop. Setup moves item cells into page objects of at most _itemsOnPage each
 * and adds one PageDot per page. Dragging moves the page container with the finger; on release, a
 * fast enough flick selects the next or previous page, and Snap then moves the container so the
 * selected page sits at _scrollCenter and lights its dot. SetSelectedItem, also called by
 * GunShopItem.Select, swaps the selection and dims the old dot. selectedIndex indexes both _items
 * and _dots, so both must be built before anything snaps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Com.LorraRel.HitGun {
	public class ShopScroll : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
		[SerializeField]
		private int _itemsOnPage = 9;
		[SerializeField]
		private List<RectTransform> _items;
		[SerializeField]
		private float _snapDuration = 100; 
		[SerializeField]
		private float _minVelocity = 100;
		[SerializeField]
		private PageDot[] _dots;
		[SerializeField]
		private Transform _dotContainer;
		[SerializeField]
		private GameObject _pageDotPrefab;
		[SerializeField]
		private Transform _pageContainer;
		[SerializeField]
		private ToggleGroup _toggleGroup;
		[SerializeField]
		private GameObject _pagePrefab;

		/// <summary>
		/// World position of this scroll at Awake; pages are snapped so their x lands here.
		/// </summary>
		private Vector2 _scrollCenter;
		private float _scrollStartingX;
		private float _fingerStartingX;
		private float _previousPositionX;
		private float _previousTime;

		[SerializeField]
		private RectTransform _selectedItem;
		/// <summary>
		/// Page index into _items and _dots; -1 means nothing is selected yet.
		/// </summary>
		public int selectedIndex = -1;

		private int _lastSelected = -1;

		void Awake() {
			_scrollCenter = transform.position;
		}

		public void Setup(Transform[] pageItems) {


			GameObject lastPage = null;
			for (int i = 0; i < pageItems.Length; i++) {
				// A new page starts when none exists yet or the last one is full. Example: 20
				// items at 9 per page give pages of 9, 9 and 2, and so three dots.
				if (lastPage == null || lastPage.transform.childCount >= _itemsOnPage) {
					lastPage = Instantiate(_pagePrefab, _pageContainer);
					_items.Add(lastPage.GetComponent<RectTransform>());
				}

				pageItems[i].SetParent(lastPage.transform);
				// The shared group keeps at most one cell's toggle on across all pages.
				pageItems[i].GetComponent<Toggle>().group = _toggleGroup;
			}

			CreatePageDots();
		}

		private void CreatePageDots() {
			// One dot per page, in page order, so a dot and its page share an index.
			_dots = new PageDot[_items.Count];

			for (int i = 0; i < _items.Count; i++) {
				_dots[i] = Instantiate(_pageDotPrefab, _dotContainer).GetComponent<PageDot>();
			}
		}

		void Start() {
			StartCoroutine(LateStart());
		}

		IEnumerator LateStart() {
			yield return new WaitForSeconds(0.5f);
			// Reads _dots[selectedIndex], so a page must have been selected during the half-second
			// wait.
			_dots[selectedIndex].Enable();
			Snap(true);
		}

		private void DetectNearestItem()
		{
			float min = Mathf.Infinity;
			RectTransform nearestItem = null;
			int index = 0;
			for (int i = 0; i < _items.Count; i++)
			{
				if (Mathf.Abs(_scrollCenter.x - _items[i].transform.position.x) < Mathf.Abs(_scrollCenter.x - min)) {
					min = _items[i].transform.position.x;
					nearestItem = _items[i];
					index = i;

				}
			}
			// Only a change of page is passed on to SetSelectedItem.
			if (nearestItem != _selectedItem)
			{
				SetSelectedItem(nearestItem, index);
			}
		}

		public void SetSelectedItem(RectTransform itemToSet, int selectedIndex, bool snap = false) {
            // The old index is kept only to dim its dot. The new dot is lit by Snap, so without a
            // snap it stays dark until the caller snaps.
            _lastSelected = this.selectedIndex;
            _selectedItem = itemToSet;
			this.selectedIndex = selectedIndex;

            if(_lastSelected != -1)
		        _dots[_lastSelected].Disable();
		
			if (snap) {
				// Moves at once when the shop is inactive in the hierarchy, and tweens otherwise.
				Snap(!gameObject.activeInHierarchy);
			}
		}

		private void CorrectPosition() {
			Vector3 correction = _pageContainer.position;
			// Stops the container from being pulled past either end. Example: with the center at x
			// 500 and the first page at 560, the container moves 60 to the left so that page sits
			// on the center.
			if (_items[0].position.x > _scrollCenter.x) {
				correction.x = _pageContainer.position.x - Mathf.Abs(_items[0].position.x - _scrollCenter.x);
			}
			if (_items[_items.Count - 1].position.x < _scrollCenter.x) {
				correction.x = _pageContainer.position.x + Mathf.Abs(_items[_items.Count - 1].position.x - _scrollCenter.x);
			}
			_pageContainer.position = correction;
		}

		public void OnBeginDrag(PointerEventData eventData) {

			// A snap still running would fight the finger, so it is stopped.
			if (DOTween.IsTweening(_pageContainer))
				DOTween.Kill(_pageContainer);

            // перед проскальзыванием зафиксируем позицию о которую упираемся, это станет начальной точкой, вместе с пальцем
            _scrollStartingX = _pageContainer.localPosition.x;
			_fingerStartingX = eventData.position.x;
			//установим данные для vtime,vprev
			_previousPositionX = _pageContainer.localPosition.x;
			_previousTime = Time.time;
		}

		private void Snap(bool instant = false) {
			// The shift that brings the selected page onto the center. Example: container at 0,
			// center at 540 and page at 1620 give a final x of -1080.
			float finalPosition = (_pageContainer.position + ((Vector3)_scrollCenter - _selectedItem.position)).x;
			if (instant) {
                _pageContainer.position = new Vector3(finalPosition, _pageContainer.position.y, _pageContainer.position.z);
                // The instant path returns before ActiveButton is called.
                _dots[selectedIndex].Enable();
				return;
			}

			if (_pageContainer.position.x != finalPosition) {
				_pageContainer.DOMoveX(finalPosition, _snapDuration).OnComplete(()=> {
					// The dot lights only when the tween completes.
					_dots[selectedIndex].Enable();
				});
			} else {
				_dots[selectedIndex].Enable();
			}

			GunShopManager.Instance.ActiveButton();
		}

		public void OnDrag(PointerEventData eventData) {
			// Stored before moving, so OnEndDrag measures speed over the last drag step only.
			_previousPositionX = _pageContainer.localPosition.x;
			_previousTime = Time.time;

			// The container follows the finger one to one: a finger 100 units left of its start
			// puts the container 100 units left of where the drag began.
			float deltaX = _fingerStartingX - eventData.position.x;
			_pageContainer.localPosition = new Vector3(_scrollStartingX -deltaX, _pageContainer.localPosition.y, 0);
		}
		public void OnEndDrag(PointerEventData eventData) {
			float deltaTime = Mathf.Abs(Time.time - _previousTime);
			float deltaX = _pageContainer.localPosition.x - _previousPositionX;
			// Example: a last step of -30 units in 0.02 s gives v = -1500. Its size is over
			// _minVelocity, and the negative sign moves the selection to the next page; a positive
			// v moves it to the previous one.
			float v = deltaX / deltaTime;
			if (Mathf.Abs(v) > _minVelocity) {
				int delta = selectedIndex;
				delta += -1 * (int)Mathf.Sign(v);

                // A flick past the first or last page keeps the current selection.
                if (delta >= 0 && delta < _items.Count)
                    SetSelectedItem(_items[delta], delta);
			}
			
			// Runs after any flick as well, so a slow release settles back onto the selected page.
			Snap();
		}
	}
}
