/*
 * Holds the claim logic that task rows share. Subclasses set task, then call OnConfirmReward,
 * which posts the task id to /event/getReward. On success it plays a UITrunkAni popup for each
 * returned reward in turn and then completes with true. On failure it completes with false and
 * shows an error popup.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
using System;
using Common;
using Proyecto26;

using UnityEngine.Assertions;
using SimpleJSON;
using System.Linq;
using UnityEngine.PlayerLoop;

public class UIItemTaskBase : MonoBehaviour
{
    [SerializeField] protected TextMeshProUGUI taskNameText;
    [SerializeField] protected Button btnClickTask;

    protected Task task;

    protected async UniTask<bool> OnConfirmReward()
    {
        // A completion source turns the promise callbacks into an awaitable UniTask. TrySetResult
        // returns false instead of throwing if the source is already completed.
        UniTaskCompletionSource<bool> tcsTask = new UniTaskCompletionSource<bool>();
        JSONObject data = new JSONObject();
        data["task_id"] = task.TaskId;
        RestClient.Post<GetRewardWrapper>(new CustomRequestHelper("/event/getReward")
        {
            BodyString = data.ToString(),
            EnableAuthorizationHeader = true
        }).Then(response =>
        {
            StartCoroutine(PlayAniTrunk(response.Rewards.ToList(), () =>
            {
                tcsTask.TrySetResult(true);
            }));
        })
        .Catch(error =>
        {
            tcsTask.TrySetResult(false);
            if (error is RequestException reqEx)
            {
                PopupManager.instance.ShowReqExMessage(reqEx);
                return;
            }
            PopupManager.instance.CreateThongBao("Nhận quà thất bại", "Thông báo");
        });

        return await tcsTask.Task;
    }

    IEnumerator PlayAniTrunk(List<Reward> subItemsAniTrunk, UnityAction onEnd = null)
    {
        while (subItemsAniTrunk.Count > 0)
        {
            bool next = false;
            UITrunkAni item = PopupManager.instance.CreateObj<UITrunkAni>("UITrunkAni", "Prefabs/UI/Trunk/", false);
            item.SetInfo(subItemsAniTrunk[0], () =>
            {
                // The loop moves on only when the animation's callback removes the head entry.
                // Until then the coroutine waits one frame at a time, so with three rewards the
                // popups appear one after another.
                subItemsAniTrunk.RemoveAt(0);
                next = true;
            });

            while (next == false)
            {
                yield return null;
            }
        }
        onEnd?.Invoke();
        Spinner.instance.Hide();
    }
}
