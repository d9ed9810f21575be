// Stand-in for the Unity engine's UI (not Unity itself): graphics and controls that keep their
// values, events with listeners (those wired while the scene is built stay as its persistent
// calls), and the pointer handler interfaces. A control takes a click only while it is active and
// interactable and no CanvasGroup above it turns input off.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// The listeners of an event; those added while a scene is being built are its persistent
    /// calls, which RemoveAllListeners keeps.
    /// </summary>
    public abstract class UnityEventBase<TCall>
    {
        protected readonly List<TCall> calls = new List<TCall>();
        readonly List<TCall> persistent = new List<TCall>();

        public void AddListener(TCall call)
        {
            calls.Add(call);
            if (Host.Building)
                persistent.Add(call);
        }

        public void RemoveAllListeners() { calls.RemoveAll(c => !persistent.Contains(c)); }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToList())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        float fill = 1;

        public Sprite sprite;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>
        /// Whether a pointer reaches this control now.
        /// </summary>
        public bool TakesClicks
        {
            get
            {
                if (!isActiveAndEnabled || !interactable)
                    return false;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    CanvasGroup g = t.GetComponent<CanvasGroup>();
                    if (g != null && (!g.interactable || !g.blocksRaycasts))
                        return false;
                }
                return true;
            }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float current;
        public float minValue = 0;
        public float maxValue = 1;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current)
                    return;
                current = v;
                onValueChanged.Invoke(current);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    /// <summary>
    /// Scrolls its content sideways: the normalized position moves the content by the part of its
    /// width that the view does not show.
    /// </summary>
    public class ScrollRect : Behaviour
    {
        public RectTransform content;

        float Range
        {
            get { return Mathf.Max(0, content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x); }
        }

        public float horizontalNormalizedPosition
        {
            get { return Range == 0 ? 0 : -content.localPosition.x / Range; }
            set { content.localPosition = new Vector3(-value * Range, content.localPosition.y, content.localPosition.z); }
        }
    }

    public class LayoutGroup : Behaviour { }
    public class VerticalLayoutGroup : LayoutGroup { }
    public class ContentSizeFitter : Behaviour { }
    public class ToggleGroup : Behaviour { }
}
