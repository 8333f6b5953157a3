/*
 * Shows one event task row with two claimable slots, the normal reward and the pass reward, each
 * drawn by a UIReward. Clicking a slot opens a UIXacNhanQua confirmation. Confirming shows the
 * spinner and sends the task's id through the base class's OnConfirmReward. It then runs the
 * caller's callback and hides the spinner.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using Common;

using UnityEngine.Assertions;

public class UIItemTask : UIItemTaskBase
{
    [SerializeField] private UIReward uiReward;

    [SerializeField] private UIReward uiPass;

    public void SetInfo(Task task, UnityEngine.Events.UnityAction onConfirmCallBack)
    {
        this.task = task;
        taskNameText.text = task.TaskName;

        // The row button is disabled only when the status string is exactly "rewarded".
        btnClickTask.interactable = task.Status != "rewarded";

        //task reward
        task.Reward.IsRewarded = task.IsRewarded;
        uiReward.SetInfo(task.Reward, () =>
        {
            PopupManager.instance.CreateObj<UIXacNhanQua>("UIXacNhanQua", "Prefabs/UI/SuKien/", false).SetInfo(task.TaskName, uiReward.rewardImage.sprite, task.Reward.Quantity, () =>
            {
                Spinner.instance.Show();
                OnConfirmReward().ContinueWith(_ =>
                {
                    onConfirmCallBack?.Invoke();
                    Spinner.instance.Hide();
                });
            });
        });

        //task pass
        task.Pass.IsRewarded = task.IsRewardedPass;
        uiPass.SetInfo(task.Pass, task.LockPass, () =>
        {
            PopupManager.instance.CreateObj<UIXacNhanQua>("UIXacNhanQua", "Prefabs/UI/SuKien/", false).SetInfo(task.TaskName, uiPass.rewardImage.sprite, task.Pass.PassQuantity, () =>
                   {
                       Spinner.instance.Show();
                       // The lock is checked after confirmation, so a locked pass still opens the
                       // popup but sends no request. The spinner shown just above is hidden here.
                       if (task.LockPass)
                       {
                           PopupManager.instance.CreateThongBao("Bạn chưa mở khoá pass", "Thông báo");
                           Spinner.instance.Hide();
                       }
                       else
                       {
                           OnConfirmReward().ContinueWith(_ =>
                           {
                               onConfirmCallBack?.Invoke();
                               Spinner.instance.Hide();
                           });
                       }
                   });
        });
    }
}
