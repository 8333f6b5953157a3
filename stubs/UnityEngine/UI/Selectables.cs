// Stand-in for UnityEngine.UI's controls (engine not available here): Selectable, Button (pressed
// through IPointerClickHandler), Slider and ScrollRect, holding their state as plain values.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = Color.white,
            pressedColor = Color.white,
            selectedColor = Color.white,
            disabledColor = Color.white,
            colorMultiplier = 1f,
            fadeDuration = 0.1f
        };

        public Graphic targetGraphic
        {
            get { return GetComponent<Graphic>(); }
        }

        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        public virtual void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    // A UI button is made with an Image; the prefabs here come from layouts, so one is added.
    [RequireComponent(typeof(Image))]
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [NonSerialized] private ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) clicked.Invoke();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float current;
        [NonSerialized] private SliderEvent changed = new SliderEvent();

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                changed.Invoke(v);
            }
        }

        public SliderEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private float vertical = 1f;
        [SerializeField] private RectTransform contentRect;

        // The layouts do not fill engine components' fields: without one set, the content is the
        // child named "content", made on first use if the layout has none.
        public RectTransform content
        {
            get
            {
                if (contentRect == null)
                {
                    Transform found = transform.Find("content");
                    if (found == null)
                    {
                        found = new GameObject("content").transform;
                        found.SetParent(transform, false);
                    }
                    contentRect = (RectTransform)found;
                }
                return contentRect;
            }
            set { contentRect = value; }
        }

        // 1 is the top, 0 the bottom.
        public float verticalNormalizedPosition
        {
            get { return vertical; }
            set { vertical = Mathf.Clamp01(value); }
        }
    }
}
