/*
 * Shows one event with its task list, a time-left countdown and a button for buying the event
 * pass. SetInfo must come first: it stores the CharacterEvent whose id LoadDetail sends to the
 * server. LoadDetail fetches the event again and replaces both the stored CharacterEvent and
 * EventModel, then rebuilds the task rows, starts the countdown and sets up the pass button from
 * the fresh ActivePass flag. A successful pass purchase and each task row's callback call
 * LoadDetail again, so the whole popup is refreshed from the server after every change.
 */
using Proyecto26;
using RSG;
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Common;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine.Events;

public class UISuKien : PopupBasic
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    private TextMeshProUGUI txtTitle;

    [SerializeField]
    private TextMeshProUGUI txtTime;

    [SerializeField]
    private UIItemTask itemTask;

    [SerializeField]
    private Transform taskParent;

    [SerializeField]
    private Button btnActivatePass;

    private CharacterEvent characterEvent;

    private EventModel eventModel;

    public void SetInfo(CharacterEvent characterEvent)
    {
        this.characterEvent = characterEvent;
        txtTitle.text = characterEvent.Event.Description;
    }

    public void LoadDetail()
    {
        Debug.Log("LoadDetail");
        // The continuation runs only after GetDetailSuKien has stored the new characterEvent and
        // eventModel, which every step below reads.
        GetDetailSuKien()
            .ContinueWith((eventModel) =>
            {
                LoadTask();
                LoadTimeAsync().Forget();

                // The pass button is hidden once the pass is active and shown otherwise.
                btnActivatePass.gameObject.SetActive(!characterEvent.ActivePass);

                if (!characterEvent.ActivePass) // Chưa active pass mới có chức năng này
                {
                    // LoadDetail can run many times on the same popup; clearing first keeps one
                    // listener, so a click opens one confirmation popup instead of one per reload.
                    btnActivatePass.onClick.RemoveAllListeners();
                    btnActivatePass.onClick.AddListener(() => {
                        UIXacNhanQua uIXacNhanQua = PopupManager.instance.CreateObj<UIXacNhanQua>("UIXacNhanQua", "Prefabs/UI/SuKien/", false);
                        // This eventModel is the continuation's parameter, which is the same
                        // object GetDetailSuKien stored in the field.
                        Sprite icon = SuKienHelper.GetIconPass(eventModel.Pass);
                        // OnConfirmPass is only called if the player presses confirm in the popup.
                        uIXacNhanQua.SetInfo(eventModel.Pass.RequireType, eventModel.Pass.RequireQuantity, eventModel.Pass.PassType, eventModel.Pass.PassQuantity, icon, OnConfirmPass);
                    });
                }
            });
    }

    private void OnConfirmPass()
    {
        RestClient.Post(new CustomRequestHelper("/event/buyPass")
        {
            BodyString = new JSONObject()
            {
                ["event_id"] = characterEvent.Event.EventId,
            }.ToString(),
            EnableAuthorizationHeader = true
        })
        .Then((res) =>
        {
            PopupManager.instance.CreateThongBao("Mua pass thành công", "Thông báo");
            // Reloading refreshes ActivePass, which hides the pass button and unlocks the task
            // rows.
            LoadDetail();
        })
        .Catch(error =>
        {
            // Server errors show the message from the RequestException and hide the spinner; any
            // other error only shows a generic notice.
            if (error is RequestException)
            {
                PopupManager.instance.ShowReqExMessage((RequestException)error);
                Spinner.instance.Hide();
            }
            else
            {
                PopupManager.instance.CreateThongBao("Có lỗi xảy ra, vui lòng thử lại sau", "Thông báo");
            }
        });
    }

    private UniTask<EventModel> GetDetailSuKien()
    {
        // Bridges the RSG promise of the REST call into a UniTask so callers can chain with
        // ContinueWith; failures become exceptions on the task.
        var tcsTask = new UniTaskCompletionSource<EventModel>();

        RestClient.Get<CharacterEvent>(new CustomRequestHelper("/event/getEvent")
        {
            Params = new Dictionary<string, string>
            {
                { "event_id", characterEvent.Event.EventId }
            },
            EnableAuthorizationHeader = true
        })
        .Then(characterEvent =>
        {
            // The fresh server copy replaces the one given to SetInfo, so ActivePass and EndDate
            // read later are current.
            this.characterEvent = characterEvent;
            eventModel = characterEvent.Event;
            tcsTask.TrySetResult(eventModel);
        })
        .Catch(error =>
        {
            tcsTask.TrySetException(error);
        });

        return tcsTask.Task;
    }

    private void LoadTask()
    {
        ClearTasks();
        foreach (var taskItem in eventModel.Tasks)
        {
            GameObject newObj = PoolManager.instance.CreateObj("UIItemTask", itemTask.gameObject, taskParent);
            UIItemTask uIItemTask = newObj.GetComponent<UIItemTask>();
            // Each task is marked locked while the pass is inactive, before its row reads it in
            // SetInfo.
            taskItem.LockPass = !characterEvent.ActivePass;

            uIItemTask.SetInfo(taskItem, () =>
            {
                LoadDetail();
            });
        }
    }

    private async UniTaskVoid LoadTimeAsync()
    {
        // Only this object's own active flag is checked, once per tick; the loop ends on the first
        // tick after it is deactivated.
        while (gameObject.activeSelf)
        {
            // EndDate is parsed on every tick, so a reload that replaces characterEvent changes
            // the countdown at once. With 1 day, 2 h, 3 min and 4 s left the text reads "1d 2h 3m
            // 4s"; after the end time the parts turn negative.
            var endTime = DateTime.Parse(characterEvent.EndDate).ToLocalTime();
            var timeRemaining = endTime - DateTime.Now;

            txtTime.text = $"{timeRemaining.Days}d {timeRemaining.Hours}h {timeRemaining.Minutes}m {timeRemaining.Seconds}s";
            // Waits one second in scaled game time, because ignoreTimeScale is false.
            await UniTask.Delay(1000, false, PlayerLoopTiming.Update);
        }
    }

    public void ClearTasks()
    {
        foreach (Transform child in taskParent)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hiding the rows on disable leaves the task area empty until the next LoadDetail rebuilds it.
    /// </summary>
    private void OnDisable()
    {
        ClearTasks();
    }
}
