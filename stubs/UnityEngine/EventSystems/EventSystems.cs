// Stand-in for UnityEngine.EventSystems (engine not available here): event data, the pointer handler
// interfaces, and an EventSystem that never reports a pointer over UI (there is no raycasting).
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem active;
        private GameObject selected;

        // A scene with UI always has one; made on first use when the scene built none.
        public static EventSystem current
        {
            get
            {
                // Unity's current gives null when no EventSystem is enabled instead of making one.
                if (active == null) active = new GameObject("EventSystem").AddComponent<EventSystem>();
                return active;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        private void OnEnable()
        {
            active = this;
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Only stored; Unity also sends deselect and select events to the old and new objects.
            this.selected = selected;
        }
    }
}
