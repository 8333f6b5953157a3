/*
 * Draws one cell from any of three sources, an inventory box, a chest's sub-item or a reward, and
 * each call sets the icon, rate colour, level badge and quantity text. Only the inventory box is
 * kept, in item, for the click action set by AddAction. The other two overloads clear it, so the
 * action then receives null.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One inventory cell: icon on its rate colour, level and quantity. Also shows a chest's or a
/// reward's item in UITrunkAni.
/// </summary>
public class ItemKho : MonoBehaviour
{
    [SerializeField] private Image imgAvatar;
    [SerializeField] private Image imgBGRate;
    [SerializeField] private ObjLv objLv;
    [SerializeField] private TextMeshProUGUI txtQuantity;
    [SerializeField] private Button btnClick;
    /// <summary>
    /// Stays null until SetInfo(ItemInfoModel) runs.
    /// </summary>
    private ItemInfoModel item;

    public void SetInfo(ItemInfoModel item)
    {
        this.item = item;
        imgAvatar.sprite = SpriteManager.instance.GetSprite(item.LevelItemInfo.Avatar, item.Item.Type);
        imgBGRate.color = SpriteManager.GetColor(item.LevelItemInfo.Rate);
        objLv.SetInfo(item.Level_number, item.LevelItemInfo.Rate);
        txtQuantity.text = item.Quantity.ToString();
    }

    public void SetInfo(SubItem item)
    {
        // Cleared so that a click does not hand on a box shown earlier in this cell.
        this.item = null;
        imgAvatar.sprite = SpriteManager.instance.GetSprite(item.ItemLevelInfo.Avatar);
        imgBGRate.color = SpriteManager.GetColor(item.ItemLevelInfo.Rate);
        objLv.SetInfo(item.ItemLevelInfo.Level_number, item.ItemLevelInfo.Rate);
        txtQuantity.text = item.Quantity.ToString();
    }

    public void SetInfo(Reward reward)
    {
        item = null;
        imgAvatar.sprite = SuKienHelper.GetIconItem(reward);
        // Reward.LevelItemInfo is read only for "item" rewards; other types get the colour for a
        // null rate and a cleared level badge.
        if (reward.RewardType == "item")
        {
            imgBGRate.color = SpriteManager.GetColor(reward.LevelItemInfo.Rate);
            objLv.SetInfo(reward.LevelItemInfo.Level_number, reward.LevelItemInfo.Rate);
        }
        else
        {
            imgBGRate.color = SpriteManager.GetColor(null);
            objLv.SetNull();
        }
        txtQuantity.text = reward.Quantity.ToString();
    }

    /// <summary>
    /// Replaces the click action; it receives the item of the last SetInfo(ItemInfoModel).
    /// </summary>
    public void AddAction(UnityAction<ItemInfoModel> action)
    {
        btnClick.onClick.RemoveAllListeners();
        // The lambda reads item at click time, so a later SetInfo changes what the action gets.
        btnClick.onClick.AddListener(() =>
        {
            action?.Invoke(item);
        });
    }
}
