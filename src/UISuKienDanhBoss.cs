/*
 * Shows a boss-fight event: the boss's health bar, the list of rewards that can be bought with
 * event points, the player's points and a countdown to the event's end. LoadDetail first refetches
 * the event, which also stores the boss id, then asks for the boss's stats and fills the remaining
 * views. The fight button sends a "fight-boss" message over the socket; the reply comes back as a
 * socket event, handled only while this popup is enabled because the listener is added in OnEnable
 * and removed in OnDisable. That handler closes this popup and hands the match data to a
 * matchmaking popup. Exchanging a reward reloads everything on success.
 */
using Proyecto26;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Common;
using UnityEngine.Events;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using System;
using SocketIOClient;

public class UISuKienDanhBoss : PopupBasic
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    private TextMeshProUGUI txtTitle;

    [SerializeField]
    private TextMeshProUGUI txtTime;

    [SerializeField]
    private TextMeshProUGUI txtPoint;

    [SerializeField]
    private UIRewardChangePoint uIRewardChangePoint;

    [SerializeField]
    private Transform changePointParent;

    [SerializeField]
    private Button btnDanhBoss;

    [SerializeField]
    private UISlider bossHP;

    private CharacterEvent characterEvent;

    private EventModel eventModel;

    private string botId;

    protected override void Start()
    {
        base.Start();

        // Added in Start, which runs once, so the button keeps a single listener across enables.
        btnDanhBoss.onClick.AddListener(() =>
        {
            StartDanhBoss();
        });
    }

    private void OnEnable()
    {
        // Paired with the Off call in OnDisable, so a fight reply is handled only while this popup
        // is active.
        SocketManager.socket.On("fight-boss", OnFightBoss);
    }

    public void SetInfo(CharacterEvent characterEvent)
    {
        this.characterEvent = characterEvent;
        txtTitle.text = characterEvent.Event.Description;
    }

    public void LoadDetail()
    {
        GetDetailSuKien()
            .ContinueWith((eventModel) => {
                // Must run after GetDetailSuKien, because the boss URL is built from the botId
                // stored there.
                GetBossInfo()
                    .ContinueWith(botInfo =>
                    {
                        bossHP.SetValue(botInfo.Hp, botInfo.MaxHp);
                    });
                // These steps do not wait for the boss request; they use only the event data
                // already loaded.
                LoadDanhSachDoi();
                LoadDiemTichLuy();
                LoadTimeAsync().Forget();
            });
    }

    private UniTask<EventModel> GetDetailSuKien()
    {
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
            // The fresh server copy replaces the one from SetInfo, so the points and EndDate read
            // later are current.
            this.characterEvent = characterEvent;
            eventModel = characterEvent.Event;
            // The boss id comes from the event's meta data; StartDanhBoss refuses to start while
            // it is null or empty.
            botId = eventModel.Meta.BotId;
            tcsTask.TrySetResult(eventModel);
        })
        .Catch(error =>
        {
            tcsTask.TrySetException(error);
        });

        return tcsTask.Task;
    }

    private UniTask<BotModel> GetBossInfo()
    {
        var tcsTask = new UniTaskCompletionSource<BotModel>();

        // The boss id is appended to the path as is.
        RestClient.Get<BotModel>(new CustomRequestHelper("/bot/" + botId)
        {
            EnableAuthorizationHeader = true
        })
        .Then(botInfo =>
        {
            tcsTask.TrySetResult(botInfo);
        })
        .Catch(error =>
        {
            tcsTask.TrySetException(error);
        });

        return tcsTask.Task;
    }

    private void LoadDanhSachDoi()
    {
        ClearDanhSachDoi();
        // Only the first task's reward exchanges are listed, so the event must have at least one
        // task.
        RewardExchange[] rewardExchanges = eventModel.Tasks[0].Reward.RewardExchange;

        foreach (RewardExchange rewardExchange in rewardExchanges)
        {
            UIRewardChangePoint uIRewardChangePoint = PoolManager.instance
                .CreateObj("UIRewardChangePoint", this.uIRewardChangePoint.gameObject, changePointParent)
                .GetComponent<UIRewardChangePoint>();

            // Each row's callback captures its own exchange entry, so confirming sends that
            // entry's id.
            uIRewardChangePoint.SetInfo(rewardExchange, () =>
            {
                OnConfirmChangePoint(rewardExchange.RewardExchangeId);
            });
        }
    }

    private void LoadDiemTichLuy()
    {
        txtPoint.text = characterEvent.Progress.Point.ToString();
    }

    private async UniTaskVoid LoadTimeAsync()
    {
        while (gameObject.activeSelf)
        {
            var endTime = DateTime.Parse(characterEvent.EndDate).ToLocalTime();
            var timeRemaining = endTime - DateTime.Now;

            txtTime.text = $"{timeRemaining.Days}d {timeRemaining.Hours}h {timeRemaining.Minutes}m {timeRemaining.Seconds}s";
            await UniTask.Delay(1000, false, PlayerLoopTiming.Update);
        }
    }

    public void ClearDanhSachDoi()
    {
        foreach (Transform child in changePointParent)
        {
            child.gameObject.SetActive(false);
        }
    }

    private void OnConfirmChangePoint(string rewardExchangeId)
    {
        RestClient.Post<GetRewardWrapper>(new CustomRequestHelper("/event/exchangeBossReward")
        {
            BodyString = new JSONObject()
            {
                ["task_id"] = eventModel.Tasks[0].TaskId,
                ["reward_exchange_id"] = rewardExchangeId
            }.ToString(),
            EnableAuthorizationHeader = true
        })
        .Then(response =>
        {
            PopupManager.instance.CreateThongBao("Đổi điểm thành công", "Thông báo");
            // Reloading refreshes the point total and the reward list after points were spent.
            LoadDetail();
        })
        .Catch(error =>
        {
            if (error is RequestException)
            {
                // Server errors show the RequestException's message; other errors show a generic
                // failure notice.
                PopupManager.instance.ShowReqExMessage((RequestException)error);
            }
            else
            {
                PopupManager.instance.CreateThongBao("Đổi điểm thất bại", "Thông báo");
            }
        });
    }

    private void StartDanhBoss()
    {
        // The spinner stays up while waiting for the socket reply; it is hidden here only on the
        // early return, otherwise in OnFightBoss.
        Spinner.instance.Show();
        //Kiểm tra nếu ko tìm thấy Boss thì hiển thị thông báo
        if (string.IsNullOrEmpty(botId))
        {
            PopupManager.instance.CreateThongBao("Không tìm thấy Boss", "Thông báo");
            Spinner.instance.Hide();
            return;
        }

        // The fight request carries the boss id and this event's id so the match is tied to the
        // event.
        SocketManager.socket.EmitStringAsJSON("fight-boss", new JSONObject()
        {
            ["botId"] = botId,
            ["fromEvent"] = eventModel.EventId
        }.ToString());
    }

    private void OnFightBoss(SocketIOResponse response)
    {
        Debug.Log(response);
        // The response is parsed here, in the socket callback; the first element carries the match
        // data, and the enemy's avatar comes from matchInfo.botInfo.
        JSONNode jSONNode = JSON.Parse(response.ToString())[0];
        var dataEnemy = jSONNode["matchInfo"]["botInfo"];

        // Closing this popup and opening the matchmaking popup are queued through
        // UnityThread.executeInUpdate instead of running directly in the socket callback.
        UnityThread.executeInUpdate(() => {
            Close();
            
            UIMatchMaking uIMatchMaking = PopupManager.instance.CreateObj<UIMatchMaking>("UIMatchMaking", "Prefabs/UI/MatchMaking/", false);
            // The matchmaking popup gets the raw socket response and parses it itself.
            uIMatchMaking.MatchFound(response);
            uIMatchMaking.SetAvatarEnemy(dataEnemy["avatar"]);
            uIMatchMaking.TuDongVaoTranKhiCotTruyen();

            Spinner.instance.Hide();
        });
    }

    private void OnDisable()
    {
        ClearDanhSachDoi();
        // Removes the "fight-boss" listener added in OnEnable.
        SocketManager.socket.Off("fight-boss");
    }
}
