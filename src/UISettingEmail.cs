/*
 * Popup for entering an email and asking the server to send a verification link. SetData fills the
 * field from the user and locks the form once the user is verified. Submitting posts the email
 * with the authorization header and reports the outcome through PopupManager.
 */
using Common;
using Proyecto26;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISettingEmail : PopupBasic
{
    [SerializeField] private TMP_InputField inputEmail;
    [SerializeField] private Button btnSubmit;

    protected override void Start()
    {
        base.Start();
        // Start runs once per instance, so exactly one submit listener is added.
        btnSubmit.onClick.AddListener(OnTouchSubmit);
    }

    public void SetData(User user)
    {
        inputEmail.text = user.Email;
        // For a verified user the button label changes and both the input and the button are
        // disabled; nothing is re-enabled for unverified users.
        if (user.IsVerified)
        {
            btnSubmit.GetComponentInChildren<TextMeshProUGUI>().text = "Da xac thuc";
            inputEmail.interactable = false;
            btnSubmit.interactable = false;
        }
    }

    private void OnTouchSubmit()
    {
        // The spinner is shown before validation, so each exit path (empty input, success,
        // failure) has to hide it.
        Spinner.instance.Show();
        // Only an exactly empty string is rejected; whitespace and the address format are left for
        // the server to check.
        if (inputEmail.text == "")
        {
            PopupManager.instance.CreateThongBao("Email không được để trống", "Thông báo");
            Spinner.instance.Hide();
            return;
        }

        JSONObject reqData = new JSONObject
        {
            ["email"] = inputEmail.text,
        };
        var promise = RestClient.Post(new CustomRequestHelper("/auth/request-verify-user")
        {
            BodyString = reqData.ToString(),
            EnableAuthorizationHeader = true
        });
        promise.Then(response =>
        {
            PopupManager.instance.CreateThongBao("Đã gửi yêu cầu xác thực email. Ban vào nhấn vào link để xác thực nhá",
                "Thông báo");
            Spinner.instance.Hide();
        }).Catch(err =>
        {
            Spinner.instance.Hide();
            // RequestExceptions get the popup message; other errors are only logged, after the
            // spinner is hidden.
            if (err is RequestException)
            {
                PopupManager.instance.ShowReqExMessage(err as RequestException);
                return;
            }

            Debug.Log(err.ToString());
        });
    }
}
