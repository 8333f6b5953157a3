/*
 * Runs a confirmation popup for one check-in day. SetInfo picks a mode by comparing the day's
 * number with today's UTC day of the month and checking whether a check-in id exists. The modes
 * are: "Done" for future or already checked days, a normal claim for today, or a paid make-up for
 * a missed past day, labelled with its requirement type and quantity. OnClickConfirm repeats the
 * same choice and closes, posts checkinDaily, or posts buyCheckinDaily. SetInfo must run before
 * any click, because the checks read dailyData.
 */
using System;
using Common;
using Proyecto26;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIXacNhanDiemDanh : PopupBasic
{
    [SerializeField] private TextMeshProUGUI txtName;
    [SerializeField] private TextMeshProUGUI txtBtnConfirm;
    [SerializeField] private TextMeshProUGUI txtQuantity;
    [SerializeField] private Image avatar;
    [SerializeField] private Button btnConfirm;
    private DailyData dailyData;

    private UnityEngine.Events.UnityAction callBackDone;

    protected override void Start()
    {
        base.Start();
        btnConfirm.onClick.AddListener(OnClickConfirm);
    }
    public void SetInfo(DailyData dailyData, Sprite avatar)
    {
        this.dailyData = dailyData;
        this.avatar.sprite = avatar;
        this.txtName.text = "Vật Phẩm";
        txtQuantity.text = dailyData.Reward.Quantity.ToString();
        // Days after today, and days that already have a check-in id, show "Done".
        if (!IsCanGetReward())
        {
            txtBtnConfirm.text = "Done";
            return;
        }
        if (IsBuyCheckinDay())
        {
            this.txtName.text = "Điểm Danh Bù";
            string requireType = dailyData.Pass.RequireType;
            int requireQuantity = dailyData.Pass.RequireQuantity;
            txtBtnConfirm.text = $"{requireType} {requireQuantity}";
        }
        else
        {
            txtBtnConfirm.text = "Nhận Quà";
        }

    }

    private bool IsCanGetReward()
    {
        // Only the day of the month is compared. On the 10th, Date 5 without an id is claimable,
        // while Date 12 is not.
        return dailyData.Date <= DateTime.UtcNow.Day && dailyData.CharacterCheckInDate.CharacterCheckInDateId == null;
    }

    private bool IsBuyCheckinDay()
    {
        // Requires a strictly earlier day: on the 10th, Date 5 is a make-up and Date 10 is a
        // normal check-in.
        return dailyData.Date < DateTime.UtcNow.Day && IsCanGetReward();
    }

    public void SetCallBackConfirm(UnityEngine.Events.UnityAction callBackDone)
    {
        this.callBackDone = callBackDone;
    }

    private void DiemDanh()
    {
        // The button stays disabled while the request is pending and is re-enabled on both success
        // and failure.
        btnConfirm.interactable = false;
        RestClient.Post(new CustomRequestHelper("/event/checkinDaily")
        {
            EnableAuthorizationHeader = true,

        }).Then(response =>
        {
            callBackDone?.Invoke();
            btnConfirm.interactable = true;
            Close();
        })
        .Catch(error =>
        {
            btnConfirm.interactable = true;
            if (error is RequestException)
            {
                PopupManager.instance.ShowReqExMessage(error as RequestException);
                // The spinner is hidden only in the RequestException branch.
                Spinner.instance.Hide();
            }
            else
            {
                PopupManager.instance.CreateThongBao("Điểm danh thất bại", "Thông báo");
            }
        });

    }

    private void DiemDanhBu()
    {
        btnConfirm.interactable = false;
        RestClient.Post(new CustomRequestHelper("/event/buyCheckinDaily")
        {
            EnableAuthorizationHeader = true,
            BodyString = new SimpleJSON.JSONObject
            {
                ["date"] = dailyData.Date
            }.ToString()
        }).Then(response =>
        {
            callBackDone?.Invoke();
            btnConfirm.interactable = true;
            Close();
        })
        .Catch(error =>
        {
            btnConfirm.interactable = true;
            if (error is RequestException)
            {
                PopupManager.instance.ShowReqExMessage(error as RequestException);
                Spinner.instance.Hide();
            }
            else
            {
                PopupManager.instance.CreateThongBao("Điểm danh bù thất bại", "Thông báo");
            }
        });
    }

    private void OnClickConfirm()
    {
        // The checks run again with the current UTC time, so the action can differ from the label
        // if the day changed after SetInfo.
        if (!IsCanGetReward())
        {
            Close();
            return;
        }
        if (IsBuyCheckinDay())
        {
            DiemDanhBu();
        }
        else
        {
            DiemDanh();
        }
    }
}
