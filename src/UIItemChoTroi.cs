/*
 * Shows one market listing card with its icon, price, quantity and level, and sends that listing
 * to a callback when the card is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
public class UIItemChoTroi : MonoBehaviour
{
    [SerializeField] private Image avatar;
    [SerializeField] private TextMeshProUGUI txtPrice;
    [SerializeField] private TextMeshProUGUI txtQuantity;
    [SerializeField] private ObjLv objLevel;
    [SerializeField] private Button btnClick;
    private SellingItemInfoModel item;

    public void SetInfo(SellingItemInfoModel item)
    {
        avatar.sprite = SpriteManager.instance.GetSprite(item.LevelItemInfo.Avatar, item.Item.Type);
        txtPrice.text = item.Price.ToString();
        txtQuantity.text = item.Quantity.ToString();
        objLevel.SetInfo(item.LevelItemInfo.Level_number);
        this.item = item;
    }
    public void AddAction(UnityAction<SellingItemInfoModel> action)
    {
        // Clearing first means only the most recent action fires, even when the list calls this
        // again after each reload.
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(() =>
        {
            // The item field is read at click time, so a card refilled with a new listing passes
            // the new one.
            action?.Invoke(item);
        });
    }
}
