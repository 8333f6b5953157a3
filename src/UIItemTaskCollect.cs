/*
 * Shows one collect task with its progress, collected out of max, and a claimable reward.
 * Confirming in the popup sends the claim through OnConfirmReward unless the task is already
 * rewarded.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIItemTaskCollect : UIItemTaskBase
{
    [SerializeField] private Image avatarTask;
    [SerializeField] private UIReward uiReward;
    [SerializeField] private UISlider uiProcessTask;

    public void SetInfo(Task task)
    {
        this.task = task;
        taskNameText.text = task.TaskName;
        uiProcessTask.SetValue(task.Collected, task.Max);
        Reward reward = task.Reward;
        // The reward object carries the task's rewarded state so that UIReward can show the check
        // mark.
        reward.IsRewarded = task.IsRewarded;
        uiReward.SetInfo(reward, () =>
        {
            UIXacNhanQua confirmPopup = PopupManager.instance.CreateObj<UIXacNhanQua>("UIXacNhanQua", "Prefabs/UI/SuKien/", false);
            Sprite icon = SuKienHelper.GetIconItem(reward);
            confirmPopup.SetInfo(task.TaskName, icon, task.Reward.Quantity, () =>
            {
                if (task.IsRewarded)
                {
                    PopupManager.instance.CreateThongBao("Nhiệm vụ đã nhận quà", "Thông báo");
                    return;
                }
                OnConfirmReward();
            });
        });
    }

}
