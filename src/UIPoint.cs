/*
 * Acts as a milestone button on the check-in bar. It places itself in proportion to a day count
 * and stores a checkpoint id and status. When clicked, it posts that id to claim the reward. The
 * button stays disabled from Awake until SetInfo receives a status other than "checked". On a
 * successful claim it runs the stored callback, then shows the returned reward in a notice.
 */
using Common;
using Proyecto26;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class UIPoint : MonoBehaviour
{
    [SerializeField] private Button btnPoint;

    private string characterCheckPointId;

    private UnityEngine.Events.UnityAction callBackAfterClick;

    void Awake()
    {
        btnPoint.interactable = false;
        btnPoint.onClick.AddListener(OnClick);
    }

    public void MoveByDay(int day, int maxDay)
    {
        // For example, day 15 of 30 with a rect width of 420 gives an x of (420 − 120) × 0.5 =
        // 150. The y position is kept.
        float percent = (float)day / maxDay;
        RectTransform rectTransform = GetComponent<RectTransform>();
        float width = rectTransform.rect.width - 120;
        rectTransform.anchoredPosition = new Vector2(width * percent, rectTransform.anchoredPosition.y);
    }

    public void SetInfo(StatusCheckPoint statusCheckPoint, UnityEngine.Events.UnityAction callBackAfterClick)
    {
        characterCheckPointId = statusCheckPoint.CharacterCheckPointId;
        bool isCheckPointSuccess = statusCheckPoint.Status == "checked";
        // Any status other than exactly "checked" leaves the reward claimable.
        btnPoint.interactable = !isCheckPointSuccess;
        this.callBackAfterClick = callBackAfterClick;
    }

    public void OnClick()
    {
        RestClient.Post(new CustomRequestHelper("/event/getRewardCheckPoint")
        {
            EnableAuthorizationHeader = true,
            BodyString = new JSONObject
            {
                ["character_check_point_id"] = characterCheckPointId
            }.ToString()

        }).Then(response =>
        {
            var responseData = JSON.Parse(response.Text);
            // The callback runs before the notice appears. A RequestException is shown through the
            // popup manager; any other error is only logged.
            callBackAfterClick?.Invoke();
            PopupManager.instance.CreateThongBao("Nhận quà thành công " + responseData["reward"].ToString(), "Thông báo");
        }).Catch(error =>
        {
            if (error is RequestException)
            {
                PopupManager.instance.ShowReqExMessage(error as RequestException);
            }
            else
            {
                Debug.LogError(error);
            }
        });
    }
}
