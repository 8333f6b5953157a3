/*
 * Result popup for a finished battle. SetWin plays the win sound, shows the two reward numbers and
 * adds one pooled slot per reward item. SetLose shows zeros and the heart panel. Close runs the
 * callback last registered through AddActionClose after the base close.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UIThangTran : PopupBasic
{
    [SerializeField] TextMeshProUGUI txtVang, txtExp;
    [SerializeField] Transform transItemCollect;
    [SerializeField] GameObject objSubHeart;
    [SerializeField] GameObject itemCollectPrefab;
    UnityAction actionClose;
    [SerializeField] GameObject aniWin, aniLose;

    public void SetWin(int vang, int exp, ItemInfoModel[] items)
    {
        AudioManager.instance.Play("Win");
        txtVang.text = vang.ToString();
        txtExp.text = exp.ToString();
        objSubHeart.SetActive(false);
        ClearItemCollect();
        foreach (ItemInfoModel item in items)
        {
            ItemCollect itemClone = PoolManager.instance.CreateObj("ItemCollect", itemCollectPrefab, transItemCollect).GetComponent<ItemCollect>();
            itemClone.SetInfo(item.LevelItemInfo.Avatar, item.LevelItemInfo.Level_number, item.Quantity);
        }
        aniWin.SetActive(true);
        aniLose.SetActive(false);
    }

    public void SetLose()
    {
        AudioManager.instance.Play("Lose");
        txtVang.text = "0";
        txtExp.text = "0";

        objSubHeart.SetActive(true);
        ClearItemCollect();
        aniWin.SetActive(false);
        aniLose.SetActive(true);
    }

    public void AddActionClose(UnityAction action)
    {
        // Replaces any earlier callback, so only one is kept.
        actionClose = action;
    }

    /// <summary>
    /// Slots are only deactivated, so each result call starts from an empty-looking row before new
    /// slots are added.
    /// </summary>
    private void ClearItemCollect()
    {
        foreach (Transform tf in transItemCollect)
        {
            tf.gameObject.SetActive(false);
        }
    }

    public override void Close()
    {
        base.Close();
        actionClose?.Invoke();
    }
}
