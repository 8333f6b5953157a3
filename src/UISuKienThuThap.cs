/*
 * Shows a collection event: one row per task and a countdown to the event's end. SetInfo stores
 * the event and sets the title; LoadDetail fetches the full event from the server and, once it
 * arrives, rebuilds the rows and starts the countdown. Only the EventModel is replaced by the
 * fetch; the CharacterEvent, and so the EndDate used by the countdown, stays the one passed to
 * SetInfo. The rows get no callback, so nothing in them triggers a reload here.
 */
using Proyecto26;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Common;
using Cysharp.Threading.Tasks;
using System;

public class UISuKienThuThap : PopupBasic
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    private TextMeshProUGUI txtTitle;

    [SerializeField]
    private TextMeshProUGUI txtTime;

    [SerializeField]
    private UIItemTaskCollect itemTask;

    [SerializeField]
    private Transform taskParent;

    private CharacterEvent characterEvent;

    private EventModel eventModel;

    public void SetInfo(CharacterEvent characterEvent)
    {
        this.characterEvent = characterEvent;
        txtTitle.text = characterEvent.Event.Description;
    }

    public void LoadDetail()
    {
        GetDetailSuKien()
            .ContinueWith((eventModel) =>
            {
                LoadTask();
                LoadTimeAsync().Forget();
            });
    }

    private UniTask<EventModel> GetDetailSuKien()
    {
        var tcsTask = new UniTaskCompletionSource<EventModel>();

        RestClient.Get<CharacterEvent>(new CustomRequestHelper("/event/getEvent")
        {
            Params = new System.Collections.Generic.Dictionary<string, string>
            {
                { "event_id", characterEvent.Event.EventId }
            },
            EnableAuthorizationHeader = true
        })
        .Then(response =>
        {
            // Only the event part is kept; the CharacterEvent given to SetInfo is left unchanged.
            eventModel = response.Event;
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
        // Old rows are hidden before new ones are created, so a repeated load shows only the
        // current tasks.
        ClearTasks();
        foreach (var taskItem in eventModel.Tasks)
        {
            GameObject newObj = PoolManager.instance.CreateObj("UIItemTaskCollect", itemTask.gameObject, taskParent);
            UIItemTaskCollect uiItemTask = newObj.GetComponent<UIItemTaskCollect>();
            uiItemTask.SetInfo(taskItem);
        }
    }

    private async UniTaskVoid LoadTimeAsync()
    {
        // Checks this object's own active flag once per tick and stops on the first tick after it
        // is deactivated.
        while (gameObject.activeSelf)
        {
            var endTime = DateTime.Parse(characterEvent.EndDate).ToLocalTime();
            var timeRemaining = endTime - DateTime.Now;

            txtTime.text = $"{timeRemaining.Days}d {timeRemaining.Hours}h {timeRemaining.Minutes}m {timeRemaining.Seconds}s";
            // One-second wait in scaled game time, since ignoreTimeScale is false.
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
    /// Hiding the rows on disable leaves the list empty until the next LoadDetail.
    /// </summary>
    private void OnDisable()
    {
        ClearTasks();
    }
}
