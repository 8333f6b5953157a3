/*
 * Manages the grid of slots that show the player's own consigned listings. At Start each slot
 * under DSItems is set to locked or unlocked from the character's sell limit. GetItemBan fetches
 * the listings, LoadItemBan clears the slots and fills unlocked ones in order, and
 * SetActionOnClickItem then wires clicks on filled slots only. The click wiring needs the slots to
 * be filled first, because it checks IsSetted.
 */
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UIDSKyGui : MonoBehaviour
{
    [SerializeField] private Transform DSItems;
    private List<SellingItemInfoModel> items = new List<SellingItemInfoModel>();
    private List<UIItemBan> listUiItemBan = new List<UIItemBan>();

    private void Start()
    {
        InitDSItems();
    }

    private void InitDSItems()
    {
        for (int i=0; i< DSItems.childCount; i++)
        {
            UIItemBan uiItemBan = DSItems.GetChild(i).GetComponent<UIItemBan>();
            // Slots with an index below the limit are unlocked. With 8 slots and a limit of 3,
            // slots 0 to 2 open and 3 to 7 stay locked.
            if (i < CharacterManager.instance.GetCharacter().LimitMarketSellItem)
            {
                uiItemBan.SetUnlock();
                // Locked slots are kept in the list too, and the later checks skip them by testing
                // IsLock.
                listUiItemBan.Add(uiItemBan);
            }
            else
            {
                uiItemBan.SetLock();
                listUiItemBan.Add(uiItemBan);
            }
        }

    }
    #region API

    public UniTask<List<SellingItemInfoModel>> GetItemBan()
    {
        CustomRequestHelper request = new CustomRequestHelper($"/market/listSellingItem")
        {
            EnableAuthorizationHeader = true
        };
        var tcs = new UniTaskCompletionSource<List<SellingItemInfoModel>>();

        RestClient.Get<MarketSellItemsWrapper>(request)
            .Then(response =>
            {
                items = new List<SellingItemInfoModel>(response.items);
                tcs.TrySetResult(items);
            })
            .Catch(error =>
            {
                // The error is logged here and also passed on to whoever awaits the task.
                Debug.LogError(error);
                tcs.TrySetException(error);
            });
        return tcs.Task;
    }
    #endregion
    public void LoadItemBan()
    {
        // Resetting first clears the old listings, and also removes click listeners that were
        // added earlier.
        ResetItemBan();
        foreach (var item in items)
        {
            AddItemBan(item);
        }
    }
    private void AddItemBan(SellingItemInfoModel item)
    {
        // Each listing takes the first unlocked, still empty slot. When none is left the listing
        // is dropped without a message, so at most the unlocked count is shown.
        UIItemBan itemBan = listUiItemBan.Find(x => !x.IsLock() && !x.IsSetted());
        if (itemBan != null)
        {
            itemBan.SetInfo(item);
        }
    }
    private void ResetItemBan()
    {
        foreach(var item in listUiItemBan)
        {
            item.Reset();
        }
    }

    public void SetActionOnClickItem(UnityAction<SellingItemInfoModel> itemClick)
    {
        foreach (UIItemBan item in listUiItemBan)
        {
            // Empty or locked slots get no listener, so clicking them does nothing.
            if (!item.IsLock() && item.IsSetted())
            {
                item.AddAction((SellingItemInfoModel sellingItem) =>
                {
                    itemClick?.Invoke(sellingItem);
                });
            }
        }
    }

}
