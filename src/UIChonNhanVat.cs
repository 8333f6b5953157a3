/*
 * Lists the account's characters in fixed slots and starts play with one of them. OnEnable resets
 * every slot to an empty slot that opens character creation, then fetches /character and fills
 * slot i with character i. Picking a filled slot trades the current tokens for character-bound
 * ones, then connects the socket and opens the main UI. Closing clears the tokens and goes back to
 * login.
 */
using Cysharp.Threading.Tasks;
using Common;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Events;
using Proyecto26;
using UnityEngine.Networking;
using System.Collections.Generic;

public class UIChonNhanVat : PopupBasic
{
    [SerializeField] private List<ItemChonNhanVat> itemChonNhanVats;

    protected override void Start()
    {
        base.Start();
    }

    private void OnEnable()
    {
        AudioManager.instance.Play("ChonNhanVat");
        Spinner.instance.Show();
        foreach (var item in itemChonNhanVats)
        {
            // Slots past the returned character count keep this action, so with three slots and
            // one character, slots 1 and 2 still open creation.
            item.SetInfoNull(() =>
            {
                PopupManager.instance.CreateObj("UITaoNhanVat", "Prefabs/UI/NhanVat/");
                this.gameObject.SetActive(false);
            });
        }

        var requestHelper = new CustomRequestHelper("/character")
        {
            EnableAuthorizationHeader = true
        };

        RestClient.Get(requestHelper)
        .Then(response =>
        {
            Debug.Log(response.Text);
            var characterArray = JsonUtility.FromJson<CharacterArrayWrapper>(response.Text);

            for (int i = 0; i < characterArray.characters.Length; i++)
            {
                // A C# for loop shares one variable across iterations, so each closure gets its
                // own copy to pick the right character.
                var index = i;
                itemChonNhanVats[index].SetInfo(characterArray.characters[index], () =>
                {
                    Spinner.instance.Show();
                    var character = characterArray.characters[index];
                    // The socket connects only after the new tokens are stored, because this
                    // continuation waits on that task.
                    SetTokenChracter(character.CharacterId, character.Class).ContinueWith(() =>
                    {
                        SocketManager.Connect().ContinueWith(() =>
                        {
                            PopupManager.instance.CreateObj("UIMain", "Prefabs/UI/");
                            this.gameObject.SetActive(false);
                        });

                        var characterMn = new CharacterManager(character);
                    });
                });
            }
        }).Catch(err =>
        {
            PopupManager.instance.ShowReqExMessage(err as RequestException);
        })
        .Finally(() =>
        {
            Spinner.instance.Hide();
        });
    }

    /// <summary>
    /// Posts the character id to /auth/select-character and stores the returned access and refresh
    /// tokens. The task completes right after storing them, before the class's skills are requested
    /// in the next step.
    /// </summary>
    private UniTask SetTokenChracter(string characterId, string charecterClass)
    {
        var tcs = new UniTaskCompletionSource();

        var jsonObject = new JSONObject();
        jsonObject["character_id"] = characterId;
        var req = new CustomRequestHelper("/auth/select-character")
        {
            BodyString = jsonObject.ToString(),
            EnableAuthorizationHeader = true,
        };

        RestClient.Post(req).Then(res =>
        {
            var responseJson = JSON.Parse(res.Text);
            AuthenticationService.SetAccessToken(responseJson["accessToken"]);
            AuthenticationService.SetRefreshToken(responseJson["refreshToken"]);
            tcs.TrySetResult();
        })
        .Then(() =>
        {
            SkillManager.instance.GetSkill(charecterClass);
        }).Catch(err =>
        {
            PopupManager.instance.ShowReqExMessage(err as RequestException);
        })
        .Finally(() =>
        {
            // Hides the spinner that the slot click showed.
            Spinner.instance.Hide();
        });

        return tcs.Task;
    }

    public override void Close()
    {
        base.Close();

        AuthenticationService.ClearTokens();
        PopupManager.instance.CreateObj("UILogin", "Prefabs/UI/Login/");
    }
    private void OnDisable()
    {
        AudioManager.instance.Stop("ChonNhanVat");
    }
}
