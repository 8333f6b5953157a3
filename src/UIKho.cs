using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Proyecto26;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory screen: the character's items not in use fill the scroll view, the items in use fill
/// the worn slots. Pressing either opens UIInfoItem, whose buttons come back here to wear, remove or
/// use the item.
/// </summary>
public class UIKho : PopupBasic
{
    public static UIKho instance;

    [SerializeField] private ScrollRect scrollKho;
    [SerializeField] private GameObject objItemKhoInstall;
    [SerializeField] private List<ItemWeared> itemWeareds;
    private List<ItemInfoModel> items = new List<ItemInfoModel>();

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        LoadKho();
    }

    public void WearItem(string id, int lv)
    {
        PostItem("/inventory/wearItem", id, lv);
    }

    public void ThaoItem(string id, int lv)
    {
        PostItem("/inventory/removeItem", id, lv);
    }

    public void UseItem(string id, int lv)
    {
        PostItem("/inventory/useItem", id, lv);
    }

    /// <summary>
    /// Same body as the forge's calls. On success the list, the slots, the character and the main
    /// screen are refreshed.
    /// </summary>
    private void PostItem(string path, string id, int lv)
    {
        Spinner.instance.Show();
        var body = new JSONObject
        {
            ["item"] = new JSONObject
            {
                ["itemId"] = id,
                ["level"] = lv,
            }
        };
        RestClient.Post(new CustomRequestHelper(path)
        {
            BodyString = body.ToString(),
            EnableAuthorizationHeader = true
        }).Then(response =>
        {
            LoadKho();
            CharacterManager.instance.RefreshCharacter().ContinueWith(character =>
            {
                if (UIMain.instance != null)
                {
                    UIMain.instance.SetUI();
                }
            });
        }).Catch(err =>
        {
            Spinner.instance.Hide();
            ShowError(err);
        });
    }

    private void LoadKho()
    {
        Spinner.instance.Show();
        RestClient.Get<InventoryItemArrayWrapper>(new CustomRequestHelper("/inventory/items")
        {
            EnableAuthorizationHeader = true
        }).Then(response =>
        {
            items = new List<ItemInfoModel>(response.items);
            ShowItems();
            ShowWeared();
        }).Catch(err =>
        {
            ShowError(err);
        }).Finally(() =>
        {
            Spinner.instance.Hide();
        });
    }

    private void ShowItems()
    {
        // Hidden entries go back to the pool for the entries below.
        foreach (Transform child in scrollKho.content)
        {
            child.gameObject.SetActive(false);
        }
        foreach (ItemInfoModel item in items.Where(x => !x.In_use))
        {
            ItemKho itemKho = PoolManager.instance.CreateObj("ItemKho", objItemKhoInstall, scrollKho.content).GetComponent<ItemKho>();
            itemKho.SetInfo(item);
            itemKho.AddAction(OpenInfoItem);
        }
    }

    /// <summary>
    /// An item goes to the first free slot whose dropdownType holds its type, else to the first free
    /// slot.
    /// </summary>
    private void ShowWeared()
    {
        foreach (ItemWeared slot in itemWeareds)
        {
            slot.SetNull();
        }
        var freeSlots = new List<ItemWeared>(itemWeareds);
        foreach (ItemInfoModel item in items.Where(x => x.In_use))
        {
            ItemWeared slot = freeSlots.FirstOrDefault(x => x.dropdownType != null && x.dropdownType.Any(t => t.ToString() == item.Item.Type))
                ?? freeSlots.FirstOrDefault();
            if (slot == null)
            {
                break;
            }
            freeSlots.Remove(slot);
            slot.SetInfo(item);
            slot.SetAction(() => OpenInfoItem(item));
        }
    }

    private void OpenInfoItem(ItemInfoModel item)
    {
        PopupManager.instance.CreateObj<UIInfoItem>("UIInfoItem", "Prefabs/UI/Kho/").SetInfo(item);
    }

    private void ShowError(Exception err)
    {
        if (err is RequestException requestException)
        {
            PopupManager.instance.ShowReqExMessage(requestException);
            return;
        }
        Debug.Log(err.ToString());
    }
}
