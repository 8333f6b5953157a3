/*
 * Password-reset popup. It checks that username and email are filled in and posts them to the
 * reset endpoint. On success it tells the player to check their email and closes.
 */
using Common;
using Proyecto26;
using RSG;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIQuenMatKhau : PopupBasic
{
    [SerializeField]
    private TMP_InputField inputUserName,
        inputEmail;

    /// <summary>
    /// Enter in the username field moves focus to the email field; each enable replaces the
    /// listener.
    /// </summary>
    private void OnEnable()
    {
        inputUserName.onSubmit.RemoveAllListeners();
        inputUserName.onSubmit.AddListener(
            (string a) =>
            {
                inputEmail.Select();
            }
        );
    }

    public void SendRequest()
    {
        // The spinner is shown before validation, so the early return must hide it again.
        Spinner.instance.Show();
        if (inputUserName.text == "" || inputEmail.text == "")
        {
            PopupManager.instance.CreateThongBao("Vui lòng nhập đầy đủ thông tin", "Thông báo");
            Spinner.instance.Hide();
            return;
        }

        var body = new JSONObject { ["user_name"] = inputUserName.text, ["email"] = inputEmail.text, };

        var request = new CustomRequestHelper("/auth/request-password-reset") { BodyString = body.ToString() };
        var promise = RestClient
            .Post(request)
            .Then(res =>
            {
                Spinner.instance.Hide();
                PopupManager.instance.CreateThongBao(
                    "Đã gửi yêu cầu lấy lại mật khẩu, vui lòng kiểm tra email",
                    "Thông báo"
                );
                Close();
            });
        // Catch is attached to the promise returned by Then, so it receives request failures as
        // well as exceptions thrown in the success handler.
        promise.Catch(err =>
        {
            Spinner.instance.Hide();
            // Request errors are passed to ShowReqExMessage; any other error gets a generic
            // failure notice.
            if (err is RequestException reqErr)
            {
                PopupManager.instance.ShowReqExMessage(reqErr);
            }
            else
            {
                PopupManager.instance.CreateThongBao("Gửi yêu cầu thất bại", "Thông báo");
            }
        });
    }
}
