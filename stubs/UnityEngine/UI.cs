// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: graphics that hold
// a colour, images, texts, buttons and toggles that take pointer events, toggle groups, and
// UnityEvents whose persistent calls name a target and a method. Nothing is drawn. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>A listener set up in the scene: a method of a target object, found by name.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_Calls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName) =>
            m_Calls.Add(new PersistentCall { target = target, methodName = methodName });

        protected void InvokeCalls(object[] args)
        {
            foreach (var call in m_Calls.ToArray())
            {
                if (call.target == null) continue;
                // Unity looks up a persistent call's method by name and stored argument type; this
                // stub takes the public instance method of that name with the most parameters the
                // arguments can fill, and First throws when none fits.
                var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(m => m.Name == call.methodName && m.GetParameters().Length <= args.Length)
                    .OrderByDescending(m => m.GetParameters().Length).First();
                Engine.Call(method, call.target, args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => InvokeCalls(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokeCalls(new object[] { arg0 });
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && enabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool m_IsOn;

        /// <summary>A change invokes onValueChanged; turning on turns the rest of the group off.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && group != null)
                    foreach (var other in Engine.components.OfType<Toggle>().ToArray())
                        if (other != this && other.group == group && other.isOn) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>Flips the toggle; one in a group stays on.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // In a group a click leaves the toggle on, as Unity does when the group's
            // allowSwitchOff is false; this stub's ToggleGroup has no allowSwitchOff, so a grouped
            // toggle can never be clicked off.
            if (interactable && enabled) isOn = !isOn || group != null;
        }
    }

    public class ToggleGroup : Behaviour { }
}
