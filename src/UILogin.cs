/*
 * Login screen that signs in with a stored refresh token on start, or with typed credentials on
 * click. Both routes build a JSON body for their own auth endpoint and share HandlerLogin.
 * HandlerLogin posts the body, stores the returned access and refresh tokens and opens character
 * selection, or shows the request error. The spinner covers the request either way.
 */
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILogin : PopupBasic
{
    [SerializeField]
    private TMP_InputField inputUserName,
        inputPassWord;

    protected override void Start()
    {
        // The fields start empty; when no token is saved, LoginByToken returns and the user types
        // credentials instead.
        inputUserName.text = "";
        inputPassWord.text = "";

        var refreshToken = AuthenticationService.LoadRefreshToken();
        LoginByToken(refreshToken);
    }

    public void ClickLogin()
    {
        Login(inputUserName.text, inputPassWord.text);
    }

    private void Login(string userName, string password)
    {
        // An empty username or password returns without any message.
        if (userName == "" || password == "")
        {
            return;
        }
        var body = new JSONObject {
            ["user_name"] = userName,
            ["password"] = password
        };

        var request = new CustomRequestHelper("/auth/signin")
        {
            BodyString = body.ToString(),
        };
        HandlerLogin(request);
    }

    private void LoginByToken(string token)
    {
        if (token == "")
        {
            return;
        }

        var body = new JSONObject {
            ["refreshToken"] = token,
        };

        var request = new CustomRequestHelper("/auth/refreshToken")
        {
            BodyString = body.ToString(),
        };
        HandlerLogin(request);
    }

    private void HandlerLogin(CustomRequestHelper request)
    {
        Spinner.instance.Show();

        RestClient
            .Post(request)
            .Then(response =>
            {
                var node = JSONNode.Parse(response.Text);
                // Both tokens from the response replace the stored ones, so the next start can log
                // in by token.
                AuthenticationService.SetAccessToken(node["accessToken"]);
                AuthenticationService.SetRefreshToken(node["refreshToken"]);

                Close();
                PopupManager.instance.CreateObj("UIChonNhanVat", "Prefabs/UI/NhanVat/", false);
            })
            .Catch(err =>
            {
                PopupManager.instance.ShowReqExMessage(err as RequestException);
            }
            )
            .Finally(() =>
            {
                // Finally runs after success or failure, so the spinner is hidden after either
                // outcome.
                Spinner.instance.Hide();
            });
    }

    public void CreateTaiKhoan()
    {
        PopupManager.instance.CreateObj("UITaoTaiKhoan", "Prefabs/UI/Login/", false);
    }
    public void QuenMatKhau()
    {
        PopupManager.instance.CreateObj("UIQuenMatKhau", "Prefabs/UI/Login/", false);
    }
}
