/*
 * Adds two buttons to the story reward popup that post the current map node to the server, one to
 * claim an expanded reward and one to decline it. Each request is wrapped in a UniTask whose
 * completion runs the caller's follow-up action. A claim also opens a new reward popup listing
 * what was granted. The popup closes itself when either request ends, whether it succeeded or
 * failed.
 */
using Common;
using Common.dto;
using Cysharp.Threading.Tasks;
using Proyecto26;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIExpand_RewardsStory : UIRewardStory
{
    [SerializeField] private Button btnXemQC;
    [SerializeField] private Button btnSkipp;

    public void AddActionXemQC(UnityAction ActionNext)
    {
        btnXemQC.onClick.RemoveAllListeners();
        btnXemQC.onClick.AddListener(() =>
        {
            // UniTask's ContinueWith awaits the task first, so if the request fails the exception
            // propagates and neither ActionNext nor the new reward popup runs.
            XemQC().ContinueWith(storyReward =>
            {
                ActionNext?.Invoke();
                // The claimed reward is shown in a fresh UIRewardStory instance, because this
                // popup closes once the request finishes.
                PopupManager.instance.CreateObj<UIRewardStory>("UIRewardStory", "Prefabs/UI/RewardStory/", false).SetContent(storyReward);
            });
        });
    }

    public void AddActionSkip(UnityAction actionNext)
    {
        btnSkipp.onClick.RemoveAllListeners();
        btnSkipp.onClick.AddListener(() =>
        {
            SkipQC().ContinueWith(() =>
            {
                actionNext?.Invoke();
            });
        });
    }

    UniTask<StoryReward> XemQC()
    {
        var tcs = new UniTaskCompletionSource<StoryReward>();
        // The body carries only node_name, taken from the node ID of the player's current map
        // target, so that target must be set before the button is pressed.
        RestClient.Post<StoryReward>(new CustomRequestHelper("/story/getExpandReward")
        {
            EnableAuthorizationHeader = true,
            BodyString = new SimpleJSON.JSONObject
            {
                ["node_name"]= MapFollowPlayer.instance.playerTarget.nodeThanh.ID
            }.ToString()
        }).Then(storyReward =>
        {
            // TrySetResult and TrySetException make sure the task completes at most once,
            // whichever callback fires.
            tcs.TrySetResult(storyReward);
        }).Catch(err =>
        {
            PopupManager.instance.ShowReqExMessage(err as RequestException);
            tcs.TrySetException(err);
        }).Finally(() =>
        {
            // Finally runs after both success and failure, so the popup closes in either case.
            Close();
        });
        return tcs.Task;
    }

    /// <summary>
    /// Unlike XemQC, a failure here is only logged and no error popup is shown, although the task
    /// still faults and actionNext is skipped.
    /// </summary>
    UniTask SkipQC()
    {
        Debug.Log(MapFollowPlayer.instance.playerTarget.nodeThanh.ID);
        var tcs = new UniTaskCompletionSource();
        RestClient.Post(new CustomRequestHelper("/story/skipExpandReward")
        {
            EnableAuthorizationHeader = true,
            BodyString = new SimpleJSON.JSONObject
            {
                ["node_name"] = MapFollowPlayer.instance.playerTarget.nodeThanh.ID
            }.ToString()
        }).Then(res =>
        {
            Debug.Log(res.Text);
            tcs.TrySetResult();
        }).Catch(err =>
        {
            Debug.Log((err as RequestException).Response);
            tcs.TrySetException(err);
        }).Finally(() =>
        {
            Close();
        });
        return tcs.Task;
    }
}
