/*
 * Drives one equipped-item slot: SetInfo fills level, icon and rarity background, SetNull blanks
 * the slot and drops its click handler, and SetAction binds the single click response.
 */
using System.Collections.Generic;
using Common.dto;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemWeared : MonoBehaviour
{
    [SerializeField] Image imgAvatar;
    [SerializeField] Image imgBGRate;
    [SerializeField] ObjLv objLv;
    [SerializeField] Button btnClick;
    public List<ITEM_TYPE_ENUM> dropdownType;


    /// <summary>
    /// Each time the slot is enabled it starts empty with no click handler, so callers must call
    /// SetInfo and SetAction again after re-enabling it.
    /// </summary>
    void OnEnable()
    {
        SetNull();
    }

    internal void SetInfo(ItemInfoModel item)
    {
        // Level display and background colour both read the rate from LevelItemInfo, while the
        // icon lookup also uses the base item's type.
        objLv.SetInfo(item.Level_number, item.LevelItemInfo.Rate);
        imgAvatar.sprite = SpriteManager.instance.GetSprite(item.LevelItemInfo.Avatar, item.Item.Type);
        imgAvatar.gameObject.SetActive(true);
        imgBGRate.gameObject.SetActive(true);
        imgBGRate.color = SpriteManager.GetColor(item.LevelItemInfo.Rate);
    }

    internal void SetNull()
    {
        objLv.SetNull();
        imgAvatar.gameObject.SetActive(false);
        imgBGRate.gameObject.SetActive(false);
        btnClick.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Earlier listeners are cleared first, so the button only ever runs the last action passed in.
    /// </summary>
    internal void SetAction(UnityAction action)
    {
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(action);
    }
}
