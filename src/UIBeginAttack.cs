/*
 * Pre-battle popup that compares the local character with a bot opponent and starts the match on
 * request. SetInfo stores the botInfo node and fills both sides. ClickDanh refuses when
 * ResurrectionTimes is 0; otherwise it shows the spinner and emits map-match with the bot id.
 * While the popup is enabled, the map-match reply closes it, opens the matchmaking popup with the
 * response and the bot avatar, and hides the spinner. SetInfo must run before ClickDanh or before
 * any reply, because both read dataEnemy.
 */
using System;
using TMPro;
using UnityEngine;

public class UIBeginAttack : PopupBasic
{
    [SerializeField] UIAvatarPlayer uiPlayer, uiPlayerEnemy;
    [SerializeField] UIAvatarEnemy uiEnemy;
    [SerializeField] TextMeshProUGUI txtInfoPlayer, txtEnemy;
    public bool IsBotStory = true;

    SimpleJSON.JSONNode dataEnemy;


    private void OnEnable()
    {
        // Removing the handler first stops repeated enables from registering a second one.
        SocketManager.socket.Off("map-match");
        SocketManager.socket.On("map-match", OnMapMatch);
        AudioManager.instance.Play("Vs");
    }

    private void OnDisable()
    {
        SocketManager.socket.Off("map-match");
    }

    private void OnMapMatch(SocketIOClient.SocketIOResponse response)
    {
        Debug.Log(response);
        UnityThread.executeInUpdate(() =>
        {
            Close();
            UIMatchMaking popupMatchMaking = PopupManager.instance.CreateObj<UIMatchMaking>("UIMatchMaking", "Prefabs/UI/MatchMaking/", false);
            popupMatchMaking.MatchFound(response);
            popupMatchMaking.SetAvatarEnemy(dataEnemy["avatar"]);
            popupMatchMaking.TuDongVaoTranKhiCotTruyen();
            Spinner.instance.Hide();
        });
    }


    public void SetInfo(SimpleJSON.JSONNode data)
    {
        dataEnemy = data["botInfo"];
        uiPlayerEnemy.SetActive(false);
        uiEnemy.SetActive(true);
        uiEnemy.SetAvatar(dataEnemy["avatar"]);
        uiPlayer.SetName("");
        CharacterModel character = CharacterManager.instance.GetCharacter();
        txtInfoPlayer.text = String.Format("<br>Cấp: {0}<br>IQ: {1}", character.Level, character.LevelClassInfo.Level);
        uiPlayer.SetAvatar(character.Items);
        // Value gives the plain name string, while level and iq_level are formatted straight from
        // their nodes.
        txtEnemy.text = String.Format("<b>{0}</b><br>Cấp: {1}<br>IQ: {2}", dataEnemy["name"].Value, dataEnemy["level"], dataEnemy["iq_level"]);
    }

    public void ClickDanh()
    {
        if (CharacterManager.instance.GetCharacter().ResurrectionTimes == 0)
        {
            PopupManager.instance.CreateThongBao("Bạn đã hết mạng để đánh tiếp. Chờ hồi phục đã nhé!", "Thông báo");
            return;
        }
        IsBotStory = true;

        Spinner.instance.Show();
        SocketManager.socket.EmitStringAsJSON("map-match", new SimpleJSON.JSONObject() {
            ["botId"] = dataEnemy["bot_id"],
            ["isBotStory"] = IsBotStory
        }.ToString());
    }

    public void HuyTran()
    {
        MapFollowPlayer.instance.HuyTran();
        Close();
    }

    public override void Close()
    {
        base.Close();
        IsBotStory = true;
    }
}
