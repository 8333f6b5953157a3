/*
 * Shows one stored buff's icon and count, and turns a press on it into either a click or a
 * long-click callback. OnPointerDown records Time.time and OnPointerUp measures how long the press
 * lasted. A press under 0.3 seconds runs the click action and anything longer runs the long-click
 * action: down at 5.0 and up at 5.2 is a click, while up at 5.4 is a long click.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemKhoBuffMatch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] Image avatar;
    [SerializeField] TextMeshProUGUI txtSL;
    UnityEngine.Events.UnityAction actionClick;
    UnityEngine.Events.UnityAction actionLongClick;
    public void SetInfo(string idimgae, int soluong)
    {
        avatar.sprite = SpriteManager.instance.GetSprite(idimgae, "");
        txtSL.text = soluong.ToString();
    }
    public void AddActionClick(UnityEngine.Events.UnityAction action)
    {
        actionClick = null;
        // Each call replaces the earlier action instead of adding to it.
        actionClick = action;
    }
    public void AddActionLongClick(UnityEngine.Events.UnityAction action)
    {
        actionLongClick = null;
        actionLongClick = action;
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
    float timeClick = 0;
    public void OnPointerDown(PointerEventData eventData)
    {
        timeClick = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(Time.time- timeClick< 0.3f)
        {
         if(actionClick!=null)
                actionClick();
        }
        else
        {
            if(actionLongClick!=null)
                actionLongClick();
        }
    }
}
