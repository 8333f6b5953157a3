// Stand-in for the EventSystem's pointer input module (engine not available here): Play and tests
// press, drag and release on a named object; each call hands a PointerEventData to the handlers of
// that object's active components, and moves Input.mousePosition to the pointer.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        private static Vector2 pressPosition;
        private static Vector2 lastPosition;
        private static readonly HashSet<GameObject> dragging = new HashSet<GameObject>();

        public static void Down(GameObject target, Vector2 position)
        {
            pressPosition = position;
            Send<IPointerDownHandler>(target, Move(position), (h, e) => h.OnPointerDown(e));
        }

        public static void Up(GameObject target, Vector2 position)
        {
            Send<IPointerUpHandler>(target, Move(position), (h, e) => h.OnPointerUp(e));
        }

        public static void Drag(GameObject target, Vector2 position)
        {
            PointerEventData data = Move(position);
            if (dragging.Add(target)) Send<IBeginDragHandler>(target, data, (h, e) => h.OnBeginDrag(e));
            Send<IDragHandler>(target, data, (h, e) => h.OnDrag(e));
        }

        public static void EndDrag(GameObject target, Vector2 position)
        {
            dragging.Remove(target);
            Send<IEndDragHandler>(target, Move(position), (h, e) => h.OnEndDrag(e));
        }

        public static void Click(GameObject target)
        {
            // Sent whenever called; Unity clicks only on a release over the pressed object.
            Send<IPointerClickHandler>(target, Move(lastPosition), (h, e) => h.OnPointerClick(e));
        }

        private static PointerEventData Move(Vector2 position)
        {
            PointerEventData data = new PointerEventData
            {
                position = position,
                pressPosition = pressPosition,
                delta = position - lastPosition
            };
            lastPosition = position;
            Input.mousePosition = position;
            return data;
        }

        private static void Send<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call)
        {
            // Only the target's own components hear the event; Unity's module passes it up to the
            // nearest parent holding a handler.
            if (target == null || !target.activeInHierarchy) return;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                call(handler, data);
            }
        }
    }
}
