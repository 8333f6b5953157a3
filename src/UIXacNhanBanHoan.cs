/*
 * Confirmation popup used in two modes for the selling screen. The ItemInfoModel overload of
 * SetInfo sets up sell mode with editable price and quantity. The SellingItemInfoModel overload
 * sets up cancel mode, showing the listing's fixed values and "Huỷ" on the button. The matching
 * SetOnClickConfirm overload hands the model stored by that mode to the caller's handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
public class UIXacNhanBanHoan : PopupBasic
{
    [SerializeField] private TextMeshProUGUI txtName;
    /// <summary>
    /// These inputs are public so the selling screen can read the typed quantity and price after
    /// confirm.
    /// </summary>
    [SerializeField] public TMP_InputField inputSoLuong;
    [SerializeField] public TMP_InputField inputGia;
    [SerializeField] private Image imgAvatar;
    [SerializeField] private Button btnXacNhan;
    [SerializeField] private TextMeshProUGUI txtBtnXacNhan;
    ItemInfoModel item;
    SellingItemInfoModel sellingItemInfoModel;
    public void SetInfo(ItemInfoModel itemInfo)
    {
        item = itemInfo;
        // An empty type string is passed to the sprite lookup, unlike the list cards, which pass
        // the item type.
        imgAvatar.sprite = SpriteManager.instance.GetSprite(itemInfo.LevelItemInfo.Avatar, "");
        txtName.text = "<size=64>" + itemInfo.Item.Item_name + "</size>";
        int boxLimit = itemInfo.LevelItemInfo.LimitQuantityInventoryBox;
        // If an inventory box holds at most one item, the quantity is fixed at "1" and locked;
        // otherwise it starts empty for the player to fill in.
        inputSoLuong.interactable = boxLimit != 1;
        inputSoLuong.text = boxLimit != 1 ? string.Empty : "1";
        inputGia.text = string.Empty;
        inputGia.interactable = true;
        txtBtnXacNhan.text = "Sell";
    }
    public void SetInfo(SellingItemInfoModel itemInfo)
    {
        sellingItemInfoModel = itemInfo;
        imgAvatar.sprite = SpriteManager.instance.GetSprite(itemInfo.LevelItemInfo.Avatar, "");
        txtName.text = "<size=64>" + itemInfo.Item.Item_name + "</size>";
        // In cancel mode both fields are read-only and show the listing's current quantity and
        // price.
        inputSoLuong.interactable = false;
        inputSoLuong.text = itemInfo.Quantity.ToString();
        inputGia.interactable = false;
        inputGia.text = itemInfo.Price.ToString();
        txtBtnXacNhan.text = "Huỷ";
    }

    public void SetOnClickConfirm(UnityAction<ItemInfoModel> action)
    {
        // Old listeners are removed, so only the handler from the last call fires, and a reused
        // popup does not run a handler from the other mode.
        btnXacNhan.onClick.RemoveAllListeners();
        btnXacNhan.onClick.AddListener(() =>
        {
            action?.Invoke(item);
        });
    }
    public void SetOnClickConfirm(UnityAction<SellingItemInfoModel> action)
    {
        btnXacNhan.onClick.RemoveAllListeners();
        btnXacNhan.onClick.AddListener(() =>
        {
            action?.Invoke(sellingItemInfoModel);
        });
    }
}
