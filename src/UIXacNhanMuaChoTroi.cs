using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Confirmation popup for buying a market listing. It shows the name, quantity, price and icon, and
/// passes the stored listing to the confirm handler.
/// </summary>
public class UIXacNhanMuaChoTroi : PopupBasic
{
    [SerializeField] private TextMeshProUGUI txtName;
    [SerializeField] private TextMeshProUGUI txtPrice;
    [SerializeField] private Image avatar;
    [SerializeField] private Button btnConfirm;
    #region Event
    SellingItemInfoModel item;

    public void SetInfo(SellingItemInfoModel item)
    {
        this.item = item;
        // For "Sword" with quantity 3, the grey second line reads "3 items" below the enlarged
        // name.
        txtName.text = $"<size=64>{item.Item.Item_name}</size><br><color=#7E7B7B>{item.Quantity} items";
        txtPrice.text = item.Price.ToString();
        avatar.sprite = SpriteManager.instance.GetSprite(item.LevelItemInfo.Avatar, item.Item.Type);
    }
    public void SetOnClickConfirm(UnityAction<SellingItemInfoModel> action)
    {
        // Removing earlier listeners makes each confirm click trigger a single purchase request.
        btnConfirm.onClick.RemoveAllListeners();
        btnConfirm.onClick.AddListener(() =>
        {
            action?.Invoke(item);
        });
    }
    #endregion
}
