/*
 * Scales a UI element up while it is pressed and back down on release or when the pointer leaves,
 * and raises its own onClick event on a click. The pointer handlers flip _touchDown and swap a
 * single stored coroutine, so ScaleTo and ScaleBack never run together. Both move the shared
 * _scaleAmount, so a release mid-press shrinks from wherever growth stopped. buttonEnabled gates
 * every handler and, through the Image's raycast target, whether the element receives pointer
 * events at all.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonScale : MonoBehaviour,
    IPointerDownHandler, IPointerUpHandler, IPointerExitHandler,
    IPointerClickHandler
{
    /// <summary>
    /// Invoked from OnPointerClick, which the event system sends when press and release land on
    /// this object.
    /// </summary>
    public Button.ButtonClickedEvent onClick;
    Image _imageInteraction;
    public float _scaleFrom = 1f;
    public float scaleTotal = 0.2f;
    public float scaleTime = 0.1f;
    public float scaleBackTime = 0.1f;
    float _scaleAmount = 0f;
    bool _touchDown = false;
    public bool buttonEnabled = true;
    Transform _tr;
    Coroutine _coroutine;

    void Start()
    {
        _imageInteraction = GetComponent<Image>();
        // Start applies the flag here because an Enable call made before Start finds no cached
        // Image and skips this step.
        if (_imageInteraction != null)
            _imageInteraction.raycastTarget = buttonEnabled;

        _scaleAmount = 0f;
        _tr = gameObject.transform;
        _coroutine = null;
    }

    public void Enable(bool bl)
    {
        buttonEnabled = bl;
        if (_imageInteraction != null)
            _imageInteraction.raycastTarget = buttonEnabled;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!buttonEnabled)
            return;

        // A repeated down event while already pressed is ignored, so the grow is not restarted.
        if (_touchDown)
            return;
        _touchDown = true;
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        _coroutine = StartCoroutine(ScaleTo());
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!buttonEnabled)
            return;

        if (!_touchDown)
            return;
        _touchDown = false;
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        _coroutine = StartCoroutine(ScaleBack());
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!buttonEnabled)
            return;

        onClick.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!buttonEnabled)
            return;

        if (!_touchDown)
            return;
        _touchDown = false;
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        _coroutine = StartCoroutine(ScaleBack());
    }

    IEnumerator ScaleTo()
    {
        while (true)
        {
            // The step is the fraction of scaleTime this frame took, times scaleTotal: with 0.2,
            // 0.1 and 0.02-second frames it adds 0.04 a frame and reaches scale 1.2 after five
            // frames.
            _scaleAmount += scaleTotal * (Time.deltaTime / scaleTime);
            if (scaleTotal <= _scaleAmount)
            {
                _scaleAmount = scaleTotal;
                _tr.localScale = Vector3.one * (_scaleFrom + _scaleAmount);
                _coroutine = null;
                yield break;
            }
            else
                _tr.localScale = Vector3.one * (_scaleFrom + _scaleAmount);
            yield return null;
        }
    }

    IEnumerator ScaleBack()
    {
        while (true)
        {
            // Shrinks at the rate scaleTotal/scaleBackTime whatever growth was reached, so a
            // half-grown press returns in half of scaleBackTime.
            _scaleAmount -= scaleTotal * (Time.deltaTime / scaleBackTime);
            if (_scaleAmount <= 0)
            {
                _scaleAmount = 0;
                _tr.localScale = Vector3.one * _scaleFrom;
                _coroutine = null;
                yield break;
            }
            else
                _tr.localScale = Vector3.one * (_scaleFrom + _scaleAmount);
            yield return null;
        }
    }

    IEnumerator EnableButton()
    {
        yield return new WaitForSeconds(1f);

        Enable(true);
    }
}
