/*
 * Manages a fixed row of buff-item slots for a match. It tracks which slot is selected and fills a
 * slot either at a given index or in the first empty one. It can lock every slot once choices are
 * final, and disabling it clears all slots.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ItemBuffInMatchs : MonoBehaviour
{
    public List<ItemBuffInMatch> _listItemBuff;

    ItemBuffInMatch itemSelected;
    private void OnEnable()
    {
        foreach (var item in _listItemBuff)
        {
            item.ShowAniAdd();
            // Listeners are replaced on every enable, so each slot keeps one handler.
            item.btnClick.onClick.RemoveAllListeners();
            item.btnClick.onClick.AddListener(() => {

                // Clicking a different slot deselects the previous one, while clicking the same
                // slot again calls no UnClick.
                if (itemSelected != null&& itemSelected!=item)
                {
                    itemSelected.UnClick();
                }
                itemSelected = item;
            });
        }
    }
    private void OnDisable()
    {
        foreach (var item in _listItemBuff)
        {
            item.SetNull();
        }

    }
    /// <summary>
    /// Empty slots are reset first, then every slot, filled or not, has its button blocked.
    /// </summary>
    public void BlockedItem()
    {
        foreach (var item in _listItemBuff)
        {
            if (!item.IsHasData)
            {
                item.SetNull();
            }
            item.BlockButton();
        }
    }
    /// <summary>
    /// An empty list counts as full, since no slot fails the check.
    /// </summary>
    public bool IsFull()
    {
        foreach (var item in _listItemBuff)
        {
            if (item.IsHasData == false) return false;
        }
        return true;
    }
    /// <summary>
    /// A non-negative Index overwrites that slot directly. A negative one picks the first empty
    /// slot: with slots [full, empty, empty] the item lands in slot 1, and with all slots full it
    /// is dropped.
    /// </summary>
    public void AddItem(string ID, string IconAvatar, int Index, int soluong)
    {
        if(Index> -1)
        {
            _listItemBuff[Index].SetItem(Index, ID, IconAvatar, soluong);
            return;
        }
        else
        {
            foreach (var (item, index) in _listItemBuff.Select((item, index) => (item, index)))
            {
                if (item.IsHasData == false)
                {
                    item.SetItem(index, ID, IconAvatar, soluong);
                    break;
                }
            }
        }
    }
}
