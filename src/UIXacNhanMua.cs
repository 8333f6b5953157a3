/*
 * Runs a purchase confirmation popup for a shop item. SetInfo fills the title, avatar and price
 * and binds the buy button. BuyItem shows the spinner and posts the item id to /shopItem/buyItem.
 * A non-trunk result shows a success notice, closes the popup and refreshes the shop. A trunk
 * result parses its collected items, refreshes the shop and plays one UITrunkAni popup per item
 * before hiding the spinner and closing.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Scripting;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
using Proyecto26;
using SimpleJSON;
using Common;
public class UIXacNhanMua : PopupBasic
{
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private Button btnMua;
    [SerializeField] private Image imgAvatar;
    [SerializeField] private TextMeshProUGUI txtPrice;

    public void SetInfo(ItemShopModel itemShop, UnityAction action)
    {
        title.text = "<size=48>" + itemShop.ShopItemName + "</size>";
        // An empty ShopItemAvatar falls back to the level item's avatar, so LevelItemInfo must be
        // set when the shop item has no avatar of its own.
        string avatar = itemShop.ShopItemAvatar == "" ? itemShop.LevelItemInfo.Avatar : itemShop.ShopItemAvatar;
        imgAvatar.sprite = SpriteManager.instance.GetSprite(avatar, "");
        txtPrice.text = $"{GameManager.ConvertMoneyTypeToString(itemShop.GetPriceType())} {itemShop.GetPrice()}";
        // Removing old listeners first means one click buys only the item from the latest SetInfo
        // call.
        btnMua.onClick.RemoveAllListeners();
        btnMua.onClick.AddListener(() =>
        {
            BuyItem(itemShop.ShopItemID, action);
        });
    }

    void BuyItem(string itemShopId, UnityAction refreshShopUI)
    {
        Spinner.instance.Show();
        JSONObject data = new JSONObject();
        data["shopItemId"] = itemShopId;

        var promise = RestClient.Post(new CustomRequestHelper("/shopItem/buyItem")
        {
            EnableAuthorizationHeader = true,
            BodyString = data.ToString()
        }).Then(res =>
        {
            JSONNode jsonNode = JSON.Parse(res.Text);

            // Only a TRUNK response reaches the animation path. Every other type finishes here and
            // hides the spinner itself.
            if (jsonNode["type"] != "TRUNK")
            {
                PopupManager.instance.CreateThongBao("Mua vật phẩm thành công", "Thông báo");
                Close();
                refreshShopUI?.Invoke();
                Spinner.instance.Hide();
                return;
            }

            List<SubItem> subItemsAniTrunk = new List<SubItem>();

            foreach (var subItem in jsonNode["collectedItems"].AsArray)
            {
                // Each array entry is serialized back to text and parsed by JsonUtility into a
                // SubItem, so the field names in collectedItems must match the serialized fields
                // of SubItem.
                SubItem item = JsonUtility.FromJson<SubItem>(subItem.Value.ToString());
                subItemsAniTrunk.Add(item);
            }
            refreshShopUI?.Invoke();
            StartCoroutine(PlayAniTrunk(subItemsAniTrunk));
        });
        promise.Catch(err =>
        {
            Debug.Log(err);
            PopupManager.instance.CreateThongBao("Mua thất bại", "Thông báo");
            Spinner.instance.Hide();
        });
    }

    IEnumerator PlayAniTrunk(List<SubItem> subItemsAniTrunk)
    {
        while (subItemsAniTrunk.Count > 0)
        {
            bool next = false;
            // As in the task rows, each popup's callback removes the head entry and releases the
            // wait, so items play one at a time. An empty list goes straight to hiding the spinner
            // and closing.
            UITrunkAni item = PopupManager.instance.CreateObj<UITrunkAni>("UITrunkAni", "Prefabs/UI/Trunk/", false);
            item.SetInfo(subItemsAniTrunk[0], () =>
            {
                subItemsAniTrunk.RemoveAt(0);
                next = true;
            });

            while (next == false)
            {
                yield return null;
            }
        }
        Spinner.instance.Hide();
        Close();
    }
}
