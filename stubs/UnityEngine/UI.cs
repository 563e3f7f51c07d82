// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the UI components
// the game uses, UnityEvent, and the pointer events the player sends.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>The listeners of an event; each invoke runs a copy, so a listener may change the list.</summary>
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() => listeners.Clear();
        protected void Add(Delegate call) => listeners.Add(call);
        protected List<T> Listeners<T>() => listeners.Cast<T>().ToList();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void Invoke()
        {
            foreach (var l in Listeners<UnityAction>()) l();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var l in Listeners<UnityAction<T0>>()) l(arg0);
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var l in Listeners<UnityAction<T0, T1>>()) l(arg0, arg1);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color tint = Color.white;

        public Color color { get => tint; set => tint = value; }
        /// <summary>
        /// Does nothing here, and Image does not override it, so no image is resized; in Unity,
        /// Image.SetNativeSize sizes its RectTransform to the sprite's pixels.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite image;

        public Sprite sprite { get => image; set => image = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] private string content = string.Empty;

        public string text { get => content; set => content = value ?? string.Empty; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool isInteractable = true;

        public bool interactable { get => isInteractable; set => isInteractable = value; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        [SerializeField] private bool on;
        private ToggleGroup toggleGroup;

        /// <summary>Turning one toggle of a group on turns the others off.</summary>
        public ToggleGroup group
        {
            get => toggleGroup;
            // A null group throws here and a previous group keeps this toggle, unlike Unity, where
            // null leaves the group and the old group drops the toggle.
            set
            {
                toggleGroup = value;
                value.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (value && toggleGroup) toggleGroup.toggles.Where(t => t != this).ToList().ForEach(t => t.isOn = false);
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && !(on && toggleGroup)) isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();
        [SerializeField] private float current;

        public float value
        {
            get => current;
            set
            {
                // Always clamps to 0..1, while Unity clamps to minValue and maxValue, which only
                // default to 0 and 1.
                var v = Mathf.Clamp(value, 0, 1);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string content = string.Empty;

        public string text { get => content; set => content = value ?? string.Empty; }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; } = 1;
    }
}
