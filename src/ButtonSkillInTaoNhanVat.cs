/*
 * Forwards pointer presses and releases on this UI element to two callbacks given through
 * AddAction; until it is called, neither event does anything.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ButtonSkillInTaoNhanVat : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Image image;
    UnityAction actionPointDown, actionPointUp;

    /// <summary>
    /// A later call replaces both stored callbacks rather than adding to them.
    /// </summary>
    public void AddAction(UnityAction actionClick,UnityAction actionClose)
    {
        actionPointDown= actionClick;
        actionPointUp= actionClose;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        actionPointDown?.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        actionPointUp?.Invoke();
    }


}
