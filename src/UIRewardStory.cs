/*
 * Reward popup that shows either plain text or a sentence built from a StoryReward. Close runs an
 * optional caller action and refreshes the main screen's character stats before closing.
 */
using TMPro;
using Common;
using Common.dto;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine.Events;
using UnityEngine;

public class UIRewardStory : PopupBasic
{
    UnityAction actionClose;
    TextMeshProUGUI txtInfo;
    void Awake()
    {
        // Uses the first TextMeshProUGUI found on this object or its children, so it must exist
        // before SetContent is called.
        txtInfo = GetComponentInChildren<TextMeshProUGUI>();
    }

    public void AddActionClose(UnityAction action)
    {
        actionClose = action;
    }

    public void SetContent(string content)
    {
        txtInfo.text = content;
    }

    public void SetContent(StoryReward storyReward)
    {
        // Example: gold 100 and item 2 of a potion give "Chúc mừng bạn nhận được, 100 vàng, 2 x
        // potion". The greeting is joined with commas like the rest, and unknown reward types add
        // nothing.
        List<string> txtList = new() { "Chúc mừng bạn nhận được" };
        foreach (var reward in storyReward.Rewards)
        {
            switch (reward.RewardType)
            {
                case "gold":
                    txtList.Add($"{reward.Quantity} vàng");
                    break;
                case "diamond":
                    txtList.Add($"{reward.Quantity} kim cương");
                    break;
                case "exp":
                    txtList.Add($"{reward.Quantity} kinh nghiệm");
                    break;
                case "item":
                    txtList.Add($"{reward.Quantity} x {reward.Item.Item_name}");
                    break;
                case "trunk":
                    txtList.Add($"{reward.Quantity} x {reward.Trunk.Name}");
                    break;
            }

            // The text is rebuilt after each reward, so an empty Rewards list leaves the previous
            // text unchanged.
            txtInfo.text = string.Join(", ", txtList);
        }
    }

    /// <summary>
    /// The caller's action runs before the stats refresh and base close; it is then removed from
    /// btnClose's listeners.
    /// </summary>
    public override void Close()
    {
        actionClose?.Invoke();
        UIMain.instance.ResetCharacterStat();
        base.Close();
        btnClose.onClick.RemoveListener(actionClose);
    }
}
