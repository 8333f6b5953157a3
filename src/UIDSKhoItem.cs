/*
 * Lists the player's tradeable inventory items for the selling screen. GetItems fetches the items
 * and stores them. LoadKhoItem, or LoadItemByTypes with a type filter, then hides the current
 * entries under the scroll content and places pooled ItemKho entries for each item.
 * SetActionOnClickItem attaches a click callback to the created entries, so it is called after one
 * of the load methods.
 */
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDSKhoItem : MonoBehaviour
{
    [SerializeField] private ScrollRect scrollKho;
    [SerializeField] private GameObject objItemKhoInstall;
    private string characterId;
    private List<ItemInfoModel> items;
    private List<ItemKho> objKhoItems = new List<ItemKho>();

    private void OnEnable()
    {
        // The active character's id is read each time the component is enabled.
        characterId = CharacterManager.instance.GetCharacter().CharacterId;
    }


    public UniTask<List<ItemInfoModel>> GetItems()
    {
        CustomRequestHelper request = new CustomRequestHelper("/market/listTradeItem")
        {
            EnableAuthorizationHeader = true
        };
        var tcs = new UniTaskCompletionSource<List<ItemInfoModel>>();
        RestClient.Get<InventoryItemArrayWrapper>(request)
            .Then(response =>
            {
                // The list is kept so that later loads and type filters can work without another
                // request.
                items = new List<ItemInfoModel>(response.items);
                tcs.TrySetResult(items);
            })
            .Catch(error =>
            {
                tcs.TrySetException(error);
            });
        return tcs.Task;
    }
    public void LoadKhoItem()
    {
        // Old entries are only hidden rather than destroyed, which leaves the pool objects free to
        // be reused.
        foreach (Transform child in scrollKho.content)
        {
            child.gameObject.SetActive(false);
        }
        foreach (ItemInfoModel item in items)
        {
            // Each item gets an entry from the pool, parented to the scroll content.
            ItemKho obj = PoolManager.instance.CreateObj("ItemKho", objItemKhoInstall, scrollKho.content).GetComponent<ItemKho>();
            obj.SetInfo(item);
            objKhoItems.Add(obj);
        }
    }

    public void SetActionOnClickItem(UnityAction<ItemInfoModel> itemClick)
    {
        foreach (ItemKho itemKho in objKhoItems)
        {
            itemKho.AddAction((ItemInfoModel item) =>
            {
                itemClick?.Invoke(item);
            });
        }
    }

    public void LoadItemByTypes(List<string> itemTypes = null)
    {
        // With null, every stored item is shown. Otherwise only items whose Item.Type is in the
        // list are shown; for example, a list holding only "weapon" keeps only weapon-type items.
        List<ItemInfoModel> newItems = itemTypes != null
            ? items.FindAll(item => itemTypes.Contains(item.Item.Type))
            : items;
        foreach (Transform child in scrollKho.content)
        {
            child.gameObject.SetActive(false);
        }
        foreach (ItemInfoModel item in newItems)
        {
            ItemKho obj = PoolManager.instance.CreateObj("ItemKho", objItemKhoInstall, scrollKho.content).GetComponent<ItemKho>();
            obj.SetInfo(item);
            objKhoItems.Add(obj);
        }
    }

}
