using System.Linq;
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Holds the selected character and the signed-in user's name and money. Creating one makes it the
/// instance and loads the user's info.
/// </summary>
public class CharacterManager
{
    public static CharacterManager instance;
    public static string character_name = "";
    public static int money;
    private static CharacterModel character;

    public CharacterManager(CharacterModel character)
    {
        CharacterManager.character = character;
        instance = this;
        RefeshUserInfo();
    }

    public CharacterModel GetCharacter()
    {
        return character;
    }

    /// <summary>
    /// Replaces the held character with the server's copy. On failure the task still completes,
    /// with the character held before.
    /// </summary>
    public UniTask<CharacterModel> RefreshCharacter()
    {
        var tcs = new UniTaskCompletionSource<CharacterModel>();
        RestClient.Get(new CustomRequestHelper("/character")
        {
            EnableAuthorizationHeader = true
        }).Then(response =>
        {
            var characterArray = JsonUtility.FromJson<CharacterArrayWrapper>(response.Text);
            var refreshed = characterArray.characters.FirstOrDefault(x => x.CharacterId == character.CharacterId);
            if (refreshed != null)
            {
                character = refreshed;
            }
            tcs.TrySetResult(character);
        }).Catch(err =>
        {
            Debug.Log(err.ToString());
            tcs.TrySetResult(character);
        });
        return tcs.Task;
    }

    /// <summary>
    /// Sets character_name and money from the user's info. On failure the task completes with null
    /// and both keep their values.
    /// </summary>
    public UniTask<User> RefeshUserInfo()
    {
        var tcs = new UniTaskCompletionSource<User>();
        RestClient.Get(new CustomRequestHelper("/character/userInfo")
        {
            EnableAuthorizationHeader = true
        }).Then(response =>
        {
            JSONNode json = JSON.Parse(response.Text);
            character_name = json["user_name"];
            money = json["money"];
            tcs.TrySetResult(JsonUtility.FromJson<User>(response.Text));
        }).Catch(err =>
        {
            Debug.Log(err.ToString());
            tcs.TrySetResult(null);
        });
        return tcs.Task;
    }
}
