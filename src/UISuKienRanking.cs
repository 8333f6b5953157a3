/*
 * Shows a ranked event: a countdown to its end, the leaderboard and the player's own rank. After
 * SetInfo stores the event, LoadDetail starts three independent parts without waiting on any of
 * them: the countdown loop, the leaderboard request, whose rows are built only once it succeeds,
 * and a separate request for the current rank. Unlike the other event popups, this one never
 * refetches the event, so the countdown uses the EndDate given to SetInfo.
 */
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using RSG;
using SimpleJSON;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISuKienRanking : PopupBasic
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    private TextMeshProUGUI txtTitle;

    [SerializeField]
    private TextMeshProUGUI txtTime;

    [SerializeField]
    private TextMeshProUGUI txtCurrentRank;

    [SerializeField]
    private UIItemLeaderBoard itemLeaderBoard;

    [SerializeField]
    private Transform taskParent;

    private CharacterEvent characterEvent;

    private LeaderBoardItem[] leaderBoardItems;

    public void SetInfo(CharacterEvent characterEvent)
    {
        this.characterEvent = characterEvent;
        txtTitle.text = characterEvent.Event.Description;
    }

    public void LoadDetail()
    {
        LoadTimeAsync().Forget();
        GetLeaderBoard()
            .ContinueWith((leaderBoard) =>
            {
                // The rows read the leaderBoardItems field, which the request's Then sets just
                // before completing the task, so the data is in place when this runs.
                LoadLeaderBoard();
            });
        // Sent at once, alongside the leaderboard request, not after it.
        LoadCurrentRank();
    }

    private UniTask<LeaderBoard> GetLeaderBoard()
    {
        var tcsTask = new UniTaskCompletionSource<LeaderBoard>();

        RestClient.Get<LeaderBoard>(new CustomRequestHelper("/event/leaderBoard")
        {
            Params = new Dictionary<string, string>
            {
                { "event_id", characterEvent.Event.EventId }
            },
            EnableAuthorizationHeader = true
        })
        .Then(leaderBoard =>
        {
            // Stored in a field so LoadLeaderBoard can read it without being passed the result.
            leaderBoardItems = leaderBoard.Leaderboard;
            tcsTask.TrySetResult(leaderBoard);
        })
        .Catch(error =>
        {
            tcsTask.TrySetException(error);
        });

        return tcsTask.Task;
    }

    private void LoadLeaderBoard()
    {
        // Old rows are hidden first, so a reload shows only the new list.
        ClearTasks();

        for (int i = 0; i < leaderBoardItems.Length; i++)
        {
            LeaderBoardItem leaderBoardItem = leaderBoardItems[i];
            GameObject newObj = PoolManager.instance
                .CreateObj("UIItemLeaderBoard", itemLeaderBoard.gameObject, taskParent);
            // Ranks come from list order, not from the server: the first entry is shown as rank 1,
            // the second as 2, and so on.
            newObj.GetComponent<UIItemLeaderBoard>().SetInfo(i + 1, leaderBoardItem.User.UserName, leaderBoardItem.User.Avatar, leaderBoardItem.Point);
        }
    }

    private async UniTaskVoid LoadTimeAsync()
    {
        // Checks this object's own active flag once per tick and stops on the first tick after it
        // is deactivated.
        while (gameObject.activeSelf)
        {
            var endTime = System.DateTime.Parse(characterEvent.EndDate).ToLocalTime();
            var timeRemaining = endTime - System.DateTime.Now;

            // With 3 h 5 min left the text reads "0d 3h 5m 0s"; the parts turn negative after
            // EndDate.
            txtTime.text = $"{timeRemaining.Days}d {timeRemaining.Hours}h {timeRemaining.Minutes}m {timeRemaining.Seconds}s";
            await UniTask.Delay(1000, false, PlayerLoopTiming.Update);
        }
    }

    private void LoadCurrentRank()
    {
        RestClient.Get(new CustomRequestHelper("/event/rankingInfo")
        {
            Params = new Dictionary<string, string>
            {
                { "event_id", characterEvent.Event.EventId}
            },
            EnableAuthorizationHeader = true
        })
        .Then(currentRank =>
        {
            JSONNode rawData = JSON.Parse(currentRank.Text);
            // The rank is shown exactly as the server's "ranking" string.
            txtCurrentRank.text = rawData["ranking"].Value;
        })
        .Catch(error =>
        {
            // A failure is only logged, so the rank text keeps whatever it showed before.
            Debug.Log("GetCurrentRank error: " + error.Message);
        });
    }

    public void ClearTasks()
    {
        foreach (Transform child in taskParent)
        {
            child.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        ClearTasks();
    }
}
