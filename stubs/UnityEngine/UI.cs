// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): components keep their state; a Button click invokes onClick.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
    }

}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// Ignores eventData, so any pointer button clicks, unlike Unity, whose Button invokes
        /// onClick only for the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        float val;
        /// <summary>
        /// Always clamps to 0..1 and raises no event, unlike Unity, whose Slider clamps to
        /// minValue..maxValue and invokes onValueChanged.
        /// </summary>
        public float value { get { return val; } set { val = Mathf.Clamp01(value); } }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
        public Vector2 velocity { get; set; }
        public float horizontalNormalizedPosition { get; set; }
    }
}
