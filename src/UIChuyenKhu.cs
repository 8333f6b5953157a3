/*
 * Lists market areas from a REST call and lets the player switch to one over the socket. Each open
 * hides the previous buttons, then builds one per area. A pick shows the spinner, emits
 * change-market-area and closes the popup; MapWorldSpace hides the spinner when the new area
 * snapshot arrives.
 */
using RSG;
using Proyecto26;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

using Common;

using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// Field names match the JSON keys of the area list, since deserialization maps by serialized field
/// name.
/// </summary>
[System.Serializable]
public class KhuVuModel
{
    [SerializeField]
    private int marketId;
    [SerializeField]
    private string name;
    [SerializeField]
    private int currentNumberPlayers;

    public int MarketId { get => marketId; set => marketId = value; }
    public string Name { get => name; set => name = value; }
    public int CurrentNumberPlayers { get => currentNumberPlayers; set => currentNumberPlayers = value; }
}

public class UIChuyenKhu : PopupBasic
{
    [SerializeField]
    private GameObject itemKhuInstall;
    [SerializeField]
    private ScrollRect scroll;

    private void OnEnable()
    {
        // Pooled buttons from an earlier open are hidden before the new list arrives.
        foreach (Transform child in scroll.content)
        {
            child.gameObject.SetActive(false);
        }
        GetKhu();
    }
    private void GetKhu()
    {
        IPromise requestGetRoom = RestClient.GetArray<KhuVuModel>(new CustomRequestHelper("/market/listArea")
        {
            EnableAuthorizationHeader = true
        }).Then((res) =>
        {
            foreach (KhuVuModel item in res)
            {

                GameObject objKhu = PoolManager.instance.CreateObj("ButtonItemChuyenKhu", itemKhuInstall, scroll.content);
                // Each handler captures its own loop item, so every button switches to its own
                // area.
                objKhu.GetComponent<ButtonItemChuyenKhu>().SetInfo(item.MarketId, item.CurrentNumberPlayers, () =>
                 {
                     Spinner.instance.Show();
                     ChuyenKhu(item.MarketId);
                     Close();
                 });
            }
        });
        // Failures are only logged, and the list then stays empty.
        requestGetRoom.Catch((err) =>
        {
            Debug.Log(err);
        });
    }
    private void ChuyenKhu(int marketId)
    {
        SocketManager.socket.EmitStringAsJSON("change-market-area", new JSONObject()
            {
                ["areaId"] = marketId,
            }.ToString());
    }
}
