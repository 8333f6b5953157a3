/*
 * Shows one won item with an animation and runs a callback once the popup is dismissed. Close
 * works in two steps: the first call, while the animator runs, stops it and resets the item's
 * scale; only a second call runs the callback and closes.
 */
using Common;
using UnityEngine;

public class UITrunkAni : PopupBasic
{
    [SerializeField]
    private Animator ani;

    [SerializeField]
    private ItemKho itemAvatar;

    private UnityEngine.Events.UnityAction aClose;

    public void StopAni()
    {
        ani.enabled = false;
    }

    public void SetInfo(SubItem item, UnityEngine.Events.UnityAction actionClose)
    {
        itemAvatar.SetInfo(item);
        aClose = actionClose;
        ani.enabled = true;
    }
    public void SetInfo(Reward item, UnityEngine.Events.UnityAction actionClose)
    {
        itemAvatar.SetInfo(item);
        aClose = actionClose;

        ani.enabled = true;
    }

    public override void Close()
    {
        if (ani.enabled)
        {
            ani.enabled = false;
            itemAvatar.transform.localScale = Vector3.one;
            return;
        }
        // TrunkManager's reveal queue waits for this callback before showing the next item.
        aClose?.Invoke();
        base.Close();
    }
}
