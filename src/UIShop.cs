/*
 * Shop popup that, each time it is enabled, shows the player's currencies and fetches five item
 * categories from authorized REST endpoints, filling each section with pooled item views. The
 * requests run independently, so sections fill in whatever order their responses arrive. Every
 * item's click opens a purchase confirmation popup that is handed Refresh, which hides the current
 * content and runs the whole enable sequence again. An optional external callback runs at the next
 * disable and is then cleared.
 */
using Common;
using DBModel;
using Proyecto26;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Proyecto26.RestClient;

public class UIShop : PopupBasic
{
    [SerializeField] UICoin diamondUI;
    [SerializeField] UICoin goldUI;
    [SerializeField] UICoin moneyUI;
    [Header("Gems")]
    [SerializeField] Transform tfGems;
    [SerializeField] GameObject objGemsInstall;
    [SerializeField] GameObject objItemShopBoxInstall;
    [SerializeField] ResizeHeightTranfrom tfCashAndBoosts;
    [SerializeField] ResizeHeightTranfrom tfOffer;
    [SerializeField] ResizeHeightTranfrom tfBoxes;
    [SerializeField] GameObject objHetHangCashAndBoosts;
    [SerializeField] RectTransform tfBGImageCashAndBoosts;
    [SerializeField] GameObject objItemBoxOfferInstall;
    [SerializeField] GameObject objItemShopInstall;
    [SerializeField] GameObject objItemShopXProfitInstall;

    [SerializeField] VerticalLayoutGroup verticalContent;
    /// <summary>
    /// Runs once at the next OnDisable and is then set to null. Refresh also calls OnDisable, so a
    /// refresh triggers it too.
    /// </summary>
    UnityAction callBackActionOnDisable;
    public static void CreateShop()
    {
        PopupManager.instance.CreateObj($"UIShop", "Prefabs/UI/Shop/");
    }

    public void OnEnable()
    {
        GetCurrentMoneyAsync();
        CreateXProfit();
        CreateBoxOffer();
        CreateBoxs();
        CreateItemBuyInDay();
        CreateGems();
        // Turns the layout group off and back on after the frame ends, so it rebuilds the layout
        // once this frame's children exist.
        StartCoroutine(ResizeContent());
    }

    IEnumerator ResizeContent()
    {
        verticalContent.enabled = false;
        yield return new WaitForEndOfFrame();
        verticalContent.enabled = true;
    }

    public async void GetCurrentMoneyAsync()
    {
        // Gold and diamonds come from the freshly refreshed character model. Money is read from a
        // static field on CharacterManager instead.
        CharacterModel characterModel = await CharacterManager.instance.RefreshCharacter();
        diamondUI.SetInfo(characterModel.Diamond);
        goldUI.SetInfo(characterModel.Gold);

        moneyUI.SetInfo(CharacterManager.money);
    }
    public void CreateXProfit()
    {
        Get<ShopItemsArrayWrapper>(new CustomRequestHelper($"/shopItem/getItemOnce")
        {
            EnableAuthorizationHeader = true,
        }).Then(response =>
        {
            foreach (var shopItem in response.shopItems)
            {
                ItemShopXProfit itemShop = PoolManager.instance.CreateObj(typeOfControl: "ItemShopXProfit", objInstall: objItemShopXProfitInstall, tf: tfOffer.transform).GetComponent<ItemShopXProfit>();
                itemShop.SetInfo(shopItem.ShopItemAvatar, shopItem.ShopItemName, shopItem.GetPrice(), () => OpenConfirm(shopItem));
                // Moving each new item to the front puts these items ahead of the offer items in
                // the shared tfOffer container. It also reverses their own order: a response of A,
                // B ends up displayed as B, A.
                itemShop.transform.SetAsFirstSibling();
                tfOffer.ResizeHeight();
            }


        }).Catch(error =>
        {
            Debug.Log(error);
        });
    }
    public void CreateBoxOffer()
    {
        Get<ShopItemsArrayWrapper>(new CustomRequestHelper($"/shopItem/getItemPeriodically")
        {
            EnableAuthorizationHeader = true,
        }).Then(response =>
        {
            Debug.Log(response.shopItems.Length);
            foreach (var shopItem in response.shopItems)
            {
                // Offer items are appended to the same tfOffer container as the x-profit items,
                // and the container is resized after each one.
                PoolManager.instance.CreateObj(typeOfControl: "ItemShopOffer", objInstall: objItemBoxOfferInstall, tf: tfOffer.transform)
                    .GetComponent<ItemShopOffer>().SetInfo(shopItem, () => OpenConfirm(shopItem));
                tfOffer.ResizeHeight();
            }
        }).Catch(error =>
        {
            Debug.Log(error);
        });
    }

    public void CreateBoxs()
    {
        Get<ShopItemsArrayWrapper>(new CustomRequestHelper($"/shopItem/getItemTrunk")
        {
            EnableAuthorizationHeader = true,
        }).Then(response =>
        {
            List<ItemShopModel> list = new List<ItemShopModel>(response.shopItems);
            CreateItemShop(list, tfBoxes.transform, objItemShopBoxInstall);
            tfBoxes.ResizeHeight();
        }).Catch(error =>
        {
            Debug.Log(error);
        });
    }

    public void CreateItemBuyInDay()
    {
        Get<ShopItemsArrayWrapper>(new CustomRequestHelper($"/shopItem/getItemInDay")
        {
            EnableAuthorizationHeader = true,
        }).Then(response =>
        {
            List<ItemShopModel> list = new List<ItemShopModel>(response.shopItems);
            // An empty day list shows the objHetHangCashAndBoosts object and hides the parent of
            // the cash-and-boosts section instead of leaving it blank.
            if (list.Count == 0)
            {
                objHetHangCashAndBoosts.SetActive(true);
                tfCashAndBoosts.transform.parent.gameObject.SetActive(false);
                return;
            }
            objHetHangCashAndBoosts.SetActive(false);
            tfCashAndBoosts.transform.parent.gameObject.SetActive(true);
            CreateItemShopDay(list, tfCashAndBoosts);
        }).Catch(error =>
        {
            Debug.Log(error);
        });
    }

    void CreateItemShopDay(List<ItemShopModel> itemShops, ResizeHeightTranfrom tfContent)
    {
        // Hides every existing child first, so items from an earlier fill do not stay visible
        // beside the new ones.
        foreach (Transform item in tfContent.transform) item.gameObject.SetActive(false);
        foreach (var item in itemShops)
        {
            PoolManager.instance.CreateObj(typeOfControl: "ItemShop", objInstall: objItemShopInstall, tf: tfContent.transform)
                .GetComponent<ItemShop>().SetInfo(item, () => OpenConfirm(item));
            tfContent.ResizeHeight();
        }
        // Background size is the content size plus the absolute anchored y offset. For example, a
        // size of (600, 800) with an anchor y of -120 gives (600, 920).
        Vector2 size = tfCashAndBoosts.GetSizeDetail();
        size.y += Mathf.Abs(tfCashAndBoosts.GetAnchorPosition().y);
        tfBGImageCashAndBoosts.sizeDelta = size;
    }

    public void CreateGems()
    {
        Get<ShopItemsArrayWrapper>(new CustomRequestHelper($"/shopItem/getItemUnlimited")
        {
            EnableAuthorizationHeader = true,
        }).Then(response =>
        {
            List<ItemShopModel> list = new List<ItemShopModel>(response.shopItems);
            CreateItemShop(list, tfGems, objGemsInstall);
        }).Catch(error =>
        {
            Debug.Log(error);
        });
    }
    void CreateItemShop(List<ItemShopModel> itemShops, Transform tfContent, GameObject objInstall)
    {
        // May be null. When the container has no ResizeHeightTranfrom, items are added but no
        // resize happens.
        ResizeHeightTranfrom tf = tfContent.GetComponent<ResizeHeightTranfrom>();
        foreach (Transform item in tfContent) item.gameObject.SetActive(false);
        foreach (var item in itemShops)
        {
            // The prefab's name is used as the pool type key, so different prefabs passed in stay
            // in separate pools.
            PoolManager.instance.CreateObj(typeOfControl: objInstall.name, objInstall: objInstall, tf: tfContent)
                .GetComponent<ItemShop>().SetInfo(item, () => OpenConfirm(item));
            if (tf != null)
            {
                tf.ResizeHeight();
            }
        }
    }

    void OpenConfirm(ItemShopModel itemShop)
    {
        UIXacNhanMua confirm = PopupManager.instance.CreateObj($"UIXacNhanMua", "Prefabs/UI/Shop/") as UIXacNhanMua;
        // Refresh is handed to the confirmation popup, so it can reload the shop after a purchase.
        confirm.SetInfo(itemShop, Refresh);

    }
    public void SetInActiveAllChildren(Transform transform)
    {

        if (transform == null)
        {
            return;
        }
        foreach (Transform item in transform)
        {
            item.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Only the gem children are hidden here. The other three sections are cleared through their
    /// own OnDisable in Refresh.
    /// </summary>
    private void OnDisable()
    {
        SetInActiveAllChildren(tfGems);
        callBackActionOnDisable?.Invoke();
        callBackActionOnDisable = null;
    }

    /// <summary>
    /// Order matters: it clears gems and fires the stored callback, then clears the three resizable
    /// sections, and only then re-requests everything through OnEnable.
    /// </summary>
    public void Refresh()
    {
        OnDisable();
        tfOffer.OnDisable();
        tfBoxes.OnDisable();
        tfCashAndBoosts.OnDisable();
        OnEnable();
    }

    public void SetCallBackActionOnDisable(UnityAction action)
    {
        callBackActionOnDisable = action;
    }
}
