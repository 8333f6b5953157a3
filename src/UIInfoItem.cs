/*
 * Popup that describes one inventory item and offers actions on it. SetInfo fills in the name,
 * rating colour, description and required stats, picks which buttons show, and stores the item
 * with its ID and level. The click handlers hide the popup and hand those stored values to UIKho
 * or to a UIForge popup, so SetInfo must run before any click.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using Proyecto26;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIInfoItem : PopupBasic
{
    [SerializeField]
    private Image avatar;
    [SerializeField]
    private TextMeshProUGUI txtName,
        txtInfo,
        txtChiSo;
    [SerializeField]
    private GameObject btnUp,
        btnWear,
        btnThao,
        btnUse;
    [SerializeField]
    private ObjLv objLv;
    [SerializeField]
    private Image bgRate;
    private string ID = "";
    private int Lv = 1;
    private ItemInfoModel item;

    internal void SetInfo(ItemInfoModel item)
    {
        bgRate.color = SpriteManager.GetColor(item.LevelItemInfo.Rate);
        txtName.text =
            "<size=48>"
            + item.Item.Item_name
            + "</size><br>"
            + SpriteManager.GetStringColor(item.LevelItemInfo.Rate)
            + item.LevelItemInfo.Rate.ToVietHoaChuCaiDau();

        // All buttons start hidden so none stays visible from a previous item. An item in use gets
        // Thao and Up and shows its level; otherwise the item type decides.
        btnUp.SetActive(false);
        btnWear.SetActive(false);
        btnUse.SetActive(false);
        btnThao.SetActive(false);
        if (item.In_use)
        {
            btnThao.SetActive(true);
            btnUp.SetActive(true);
            objLv.SetInfo(item.Level_number, item.LevelItemInfo.Rate);
        }
        else
        {
            switch (item.Item.Type)
            {
                case ITEM_TYPE.SUPPORT_INVENTORY:
                    btnUse.SetActive(true);
                    break;
                // ITEM_SUPPORT items get no action button at all.
                case ITEM_TYPE.ITEM_SUPPORT:
                    break;
                default:
                    btnUp.SetActive(true);
                    btnWear.SetActive(true);
                    break;
            }
            objLv.SetNull();
        }

        avatar.sprite = SpriteManager.instance.GetSprite(item.LevelItemInfo.Avatar, "");

        txtInfo.text = item.LevelItemInfo.Description;

        // Three icon–value pairs on one line: the strength, agility and intelligence requirements,
        // separated by wide gaps.
        txtChiSo.text = string.Format("{0}{1}        {2}{3}        {4}{5}",
            ICON_STRING.Strength,
            item.LevelItemInfo.RequireStrength,
            ICON_STRING.Agility,
            item.LevelItemInfo.RequireAgility,
            ICON_STRING.Intelligence,
            item.LevelItemInfo.RequireIntelligence);
        // These values are kept for the click handlers below.
        ID = item.Item_id;
        Lv = item.Level_number;
        this.item = item;
    }

    public void ClickUp()
    {
        gameObject.SetActive(false);
        // Forging receives the whole stored item, not just its ID and level.
        PopupManager.instance.CreateObj<UIForge>("UIForge", "Prefabs/UI/Kho/").SetInfo(item);
    }

    public void ClickWear()
    {
        gameObject.SetActive(false);
        UIKho.instance.WearItem(ID, Lv);
    }

    public void ClickThao()
    {
        gameObject.SetActive(false);
        UIKho.instance.ThaoItem(ID, Lv);
    }

    public void ClickUse()
    {
        gameObject.SetActive(false);
        UIKho.instance.UseItem(ID, Lv);
    }
}
