/*
 * Fills one shop row from an ItemShopModel: a shortened name, an avatar with a fallback, a price
 * label whose layout depends on the currency, and a buy button bound to the caller's action. The
 * info button is shown only when the item has a description.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemShop : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtInfo;
    [SerializeField] private TextMeshProUGUI txtPrice;
    [SerializeField] private Image imgAvatar;
    [SerializeField] private Button btnBuy;
    [SerializeField] private Button btnClickInfo;

    internal void SetInfo(ItemShopModel item, UnityEngine.Events.UnityAction actionBuy)
    {
        btnClickInfo.gameObject.SetActive(!string.IsNullOrEmpty(item.ShopItemDescription));
        // Names of 10 or more characters are cut to their first 10, so "LongSwordOfFire" (15)
        // shows as "LongSwordO".
        if (item.ShopItemName.Length >= 10)
        {
            txtInfo.text = item.ShopItemName.Substring(0, 10);
        }
        else
        {
            txtInfo.text = item.ShopItemName;
        }

        // Only an exact empty string falls back to the level item's avatar; a null ShopItemAvatar
        // is passed on unchanged.
        var avatar = item.ShopItemAvatar == "" ? item.LevelItemInfo.Avatar : item.ShopItemAvatar;
        imgAvatar.sprite = SpriteManager.instance.GetSprite(avatar);
        var priceType = item.GetPriceType();
        var price = item.GetPrice();
        // MONEY places the currency label after the amount. Every other type puts the label and a
        // space before it, e.g. price 50 gives "<label> 50".
        if (priceType == MoneyType.MONEY)
        {
            txtPrice.text = $"{price}{GameManager.ConvertMoneyTypeToString(MoneyType.MONEY)}";
            btnBuy.interactable = true;
        }
        else
        {
            txtPrice.text = $"{GameManager.ConvertMoneyTypeToString(priceType)} ";
            txtPrice.text += $"{price}";
            btnBuy.interactable = true;
        }

        // Clearing first keeps a reused row from also firing the action of an item it showed
        // earlier.
        btnBuy.onClick.RemoveAllListeners();
        btnBuy.onClick.AddListener(actionBuy);
    }
}
