/*
 * Shows one day of a daily check-in grid: the day number, the reward quantity and icon, a
 * checkmark once checked in, and a border on today's date. A click opens a confirmation popup, and
 * the caller's callback runs only after that popup confirms.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class UIDay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtDay;
    [SerializeField] private TextMeshProUGUI txtQuantity;
    [SerializeField] private Image imgIcon;
    [SerializeField] private GameObject checkedObj;
    [SerializeField] private GameObject border;
    [SerializeField] private Button buttonClick;
 
    public void SetInfo(DailyData dailyData, UnityEngine.Events.UnityAction callBackDone) 
    {
        txtDay.text = dailyData.Date.ToString();
        txtQuantity.text = dailyData.Reward.Quantity.ToString();
        checkedObj.SetActive(dailyData.CharacterCheckInDate.CharacterCheckInDateId != null);
        imgIcon.sprite = SuKienHelper.GetIconItem(dailyData.Reward) ;
        // Date is compared as a day of the month with today's UTC day. With Date 5 on the 7th and
        // no check-in, the day stays white; future or already-checked days turn grey.
        bool hasEvent = dailyData.Date <= DateTime.UtcNow.Day && dailyData.CharacterCheckInDate.CharacterCheckInDateId == null;
        var color = buttonClick.colors;
        color.normalColor = hasEvent ? Color.white : Color.grey;
        color.highlightedColor = hasEvent ? Color.white : Color.grey;
        color.selectedColor = hasEvent ? Color.white : Color.grey;
        buttonClick.colors = color;

        if (dailyData.Date == DateTime.UtcNow.Day)
        {
            border.SetActive(true);
        }
        else 
        {
            border.SetActive(false);
        }

        // Clearing first keeps repeated SetInfo calls from stacking handlers on the same button.
        buttonClick.onClick?.RemoveAllListeners();
        buttonClick.onClick.AddListener(() =>
        {
            var ui = PopupManager.instance.CreateObj<UIXacNhanDiemDanh>("UIXacNhanDiemDanh", $"Prefabs/UI/UIDiemDanh/", false);
            ui.SetInfo(dailyData, imgIcon.sprite);
            ui.SetCallBackConfirm(() => 
            {
                callBackDone?.Invoke();
            });
        });
    }

    private void SetImageIcon(Reward reward)
    {
        // Only item rewards change the sprite; other types keep the current one.
        if(reward.RewardType == "item")
        {
            imgIcon.sprite = SpriteManager.instance.GetSprite(reward.LevelItemInfo.Avatar, reward.Item.Type);
        }
    }
}
