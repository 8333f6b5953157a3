/*
 * Sign-up popup. ClickTao checks that the username and both password fields are filled in and
 * match. It then posts the username, password and optional email to the signup endpoint, and
 * either closes with a prompt to log in or shows the error. Enter moves focus along the form, and
 * ClickInfoEmail explains what the email is for.
 */
using Common;
using Proyecto26;
using RSG;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITaoTaiKhoan : PopupBasic
{
    [SerializeField]
    private TMP_InputField inputUserName,
        inputPassWord,
        inputPassword2,
        email;
    [SerializeField]
    private GameObject btnTao;

    private void OnEnable()
    {
        // Enter moves focus from username to password to the repeat field; listeners are replaced
        // on each enable.
        inputUserName.onSubmit.RemoveAllListeners();
        inputUserName.onSubmit.AddListener(
            (string text) =>
            {
                inputPassWord.Select();
            }
        );

        inputPassWord.onSubmit.RemoveAllListeners();
        inputPassWord.onSubmit.AddListener(
            (string text) =>
            {
                inputPassword2.Select();
            }
        );
    }

    public void ClickTao()
    {
        // The spinner is shown before validation, so each early return hides it again.
        Spinner.instance.Show();
        // Email is not required; only the three account fields are checked here.
        if (
            inputUserName.text == ""
            || inputPassWord.text == ""
            || inputPassword2.text == ""
        )
        {
            PopupManager.instance.CreateThongBao("Vui lòng nhập đầy đủ thông tin", "Thông báo");
            Spinner.instance.Hide();
            return;
        }

        // The comparison is exact and case-sensitive, so "abc" and "ABC" fail.
        if (inputPassWord.text != inputPassword2.text)
        {
            PopupManager.instance.CreateThongBao("Mật khẩu lặp lại không khớp với nhau", "Thông báo");
            Spinner.instance.Hide();
            return;
        }

        var body = new JSONObject
        {
            ["user_name"] = inputUserName.text,
            ["password"] = inputPassWord.text,
            ["email"] = string.IsNullOrEmpty(email.text) ? null : email.text
        };

        var request = new CustomRequestHelper("/auth/signup") { BodyString = body.ToString() };
        var promise = RestClient
            .Post(request)
            .Then(res =>
            {
                // Success hides the spinner, closes the form and asks the player to log in with
                // the new account.
                Spinner.instance.Hide();
                Close();
                PopupManager.instance.CreateThongBao(
                    "Tạo tài khoản thành công, hãy đăng nhập để tham gia trò chơi!",
                    "Thông báo"
                );
            });
        // As with the reset request, Catch on the Then promise also receives exceptions from the
        // success handler; errors that are not request errors get a generic failure notice.
        promise.Catch(err =>
        {
            Spinner.instance.Hide();
            if (err is RequestException reqErr)
            {
                PopupManager.instance.ShowReqExMessage(reqErr);
            }
            else
            {
                PopupManager.instance.CreateThongBao("Tạo tài khoản thất bại", "Thông báo");
            }
        });
    }
    public void ClickInfoEmail()
    {
        var noti = $"Đăng ký email để lấy lại mật khẩu. Sau khi đăng ký, hãy kiểm tra email của bạn để xác nhận tài khoản";
        PopupManager.instance.CreateThongBao(noti, "Thông báo");
    }
}
