/*
 * Runs a daily check-in popup. Each time it is enabled, it fetches the check-in list with an
 * authorized GET. It then rebuilds one pooled day entry per DailyData and sets a slider to the
 * fraction of days checked. Three milestone markers for days 7, 15 and 30 are placed along the bar
 * and receive their checkpoint status. Day and marker callbacks fetch the list again and redraw.
 * LoadDailyCheckIn and SetProcessSlider read the wrapper stored by GetDailyCheckIn, so they only
 * work after a fetch has succeeded.
 */
using System;
using System.Linq;
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using UnityEngine;
using UnityEngine.UI;

public class UIDiemDanh : PopupBasic
{
    [SerializeField] private Slider processSlider;
    [SerializeField] private UIPoint point7Days;
    [SerializeField] private UIPoint point15Days;
    [SerializeField] private UIPoint point30Days;
    [SerializeField] private GameObject objDayPrefab;
    [SerializeField] private Transform contentDays;

    private DailyCheckInWrapper dailyCheckInWrapper;

    protected override void Start()
    {
        base.Start();
        processSlider.value = 0;
        // MoveByDay reads each marker's rect width, so the markers are placed only after the first
        // frame has ended.
        UniTask.WaitForEndOfFrame(this).ContinueWith(() =>
        {
            // Day 7 of 30 puts this marker about 23% of the way along its usable width.
            point7Days.MoveByDay(7, 30);
            point15Days.MoveByDay(15, 30);
            point30Days.MoveByDay(30, 30);
        });
    }

    private void OnEnable()
    {
        GetDailyCheckIn().ContinueWith((data) =>
        {
            LoadDailyCheckIn();
            SetProcessSlider();
        });
    }
    public override void Close()
    {
        base.Close();
        UIMain.instance.ResetCharacterStat();
        TrunkManager.instance.ResetUITrunk();

    }
    /// <summary>
    /// Turns the RestClient promise into a UniTask. The field is set before the result is set, so
    /// continuations see the new data. On failure the task faults and callers' redraw continuations
    /// do not run.
    /// </summary>
    private UniTask<DailyCheckInWrapper> GetDailyCheckIn()
    {
        var tcs = new UniTaskCompletionSource<DailyCheckInWrapper>();
        RestClient.Get<DailyCheckInWrapper>(new CustomRequestHelper("/event/getDailyCheckInList")
        {
            EnableAuthorizationHeader = true,
        }).Then(response =>
        {
            dailyCheckInWrapper = response;
            tcs.TrySetResult(response);
        })
        .Catch(error =>
        {
            tcs.TrySetException(error);
        });
        return tcs.Task;
    }

    public void LoadDailyCheckIn()
    {
        // Old entries are only deactivated, not removed, so they are hidden before new ones are
        // requested from the pool under the key "UIDay".
        ClearContentDays();
        foreach (DailyData dailyData in dailyCheckInWrapper.DailyDatas)
        {
            PoolManager.instance.CreateObj("UIDay", objDayPrefab, contentDays).GetComponent<UIDay>().SetInfo(dailyData, () =>
                    {
                        var characterModel = CharacterManager.instance.GetCharacter();

                        // The key joins "Attendance", the character id and the local date as
                        // yyyyMMdd. The `_$` parts add literal '$' characters, so any reader must
                        // build the same string.
                        PlayerPrefs.SetInt($"{"Attendance"}_${characterModel.CharacterId}_${DateTime.Now:yyyyMMdd}", 1);

                        GetDailyCheckIn().ContinueWith((data) =>
                        {
                            LoadDailyCheckIn();
                            SetProcessSlider();
                        });
                    });
        }
    }

    public void SetProcessSlider()
    {
        // A day counts as checked when its check-in id is non-null; for example, 12 of 30 gives a
        // slider value of 0.4.
        int totalDayChecked = dailyCheckInWrapper.DailyDatas.Count(d => d.CharacterCheckInDate.CharacterCheckInDateId != null);
        processSlider.value = (float)totalDayChecked / dailyCheckInWrapper.DailyDatas.Length;
        // Only checkpoints with Point 7, 15 or 30 are bound to a marker; any other value is
        // ignored.
        foreach (StatusCheckPoint statusCheckPoint in dailyCheckInWrapper.StatusCheckPoints)
        {
            if (statusCheckPoint.CheckPoint.Point == 7)
            {
                point7Days.SetInfo(statusCheckPoint, RefreshProcessSlider);
            }
            else if (statusCheckPoint.CheckPoint.Point == 15)
            {
                point15Days.SetInfo(statusCheckPoint, RefreshProcessSlider);
            }
            else if (statusCheckPoint.CheckPoint.Point == 30)
            {
                point30Days.SetInfo(statusCheckPoint, RefreshProcessSlider);
            }
        }
    }

    /// <summary>
    /// Fetches the list again and updates only the slider and markers; the day entries are not
    /// rebuilt.
    /// </summary>
    private void RefreshProcessSlider()
    {
        GetDailyCheckIn().ContinueWith((data) =>
        {
            SetProcessSlider();
        });
    }

    private void ClearContentDays()
    {
        foreach (Transform dayTransform in contentDays)
        {
            dayTransform.gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        ClearContentDays();
    }
}
