/*
 * Fills a bundle offer card from an ItemShopModel: a discount badge, name, price, one child row
 * per sub-item, and a buy button. Rows from an earlier call are hidden before new ones are taken
 * from PoolManager under tfListOffer, so repeated SetInfo calls on one card don't stack old rows.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemShopOffer : MonoBehaviour
{
    [SerializeField] private GameObject objSave;
    [SerializeField] private TextMeshProUGUI txtSave;
    [SerializeField] private Image imgAvatar;
    [SerializeField] private TextMeshProUGUI txtInfo;
    [SerializeField] private TextMeshProUGUI txtPrice;
    [SerializeField] private Transform tfListOffer;
    [SerializeField] private Button btnBuy;
    [SerializeField] private GameObject objItemOfferInstall;

    public void SetInfo(ItemShopModel item, UnityEngine.Events.UnityAction actionBuy)
    {
        var percentOff = item.GetDiscountPercent();
        // The badge is hidden at 0% but its text is still written, so it shows the current value
        // once it reappears.
        objSave.SetActive(percentOff != 0);
        txtSave.text = $"{percentOff}%";
        txtInfo.text = item.ShopItemName;
        var price = item.GetPrice();
        var priceType = item.GetPriceType();
        // Same price layout as ItemShop: amount then label for MONEY, label and space then amount
        // otherwise.
        if (priceType == MoneyType.MONEY)
        {
            txtPrice.text = $"{price}{GameManager.ConvertMoneyTypeToString(priceType)}";
        }
        else
        {
            txtPrice.text = $"{GameManager.ConvertMoneyTypeToString(priceType)} ";
            txtPrice.text += $"{item.GetPrice()}";
        }

        // Hides every child currently under the list, including rows created by a previous SetInfo
        // call.
        foreach (Transform t in tfListOffer)
        {
            t.gameObject.SetActive(false);
        }

        // Each sub-item gets one ItemOffer row with its level item's avatar and its quantity as
        // text, e.g. Quantity 3 shows "3".
        foreach (var sub in item.SubItems)
        {
            var itemObj = PoolManager.instance.CreateObj("ItemOffer", objItemOfferInstall, tfListOffer);
            itemObj.GetComponent<ItemOffer>().SetInfo(sub.ItemLevelInfo.Avatar, sub.Quantity.ToString());
        }

        btnBuy.interactable = true;
        // Clearing first means a reused card never triggers a previous offer's buy action.
        btnBuy.onClick.RemoveAllListeners();
        btnBuy.onClick.AddListener(actionBuy);
    }
}
