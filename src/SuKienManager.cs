/*
 * Fills its own transform with one BtnSuKien per character event each time the object is enabled.
 * OnEnable hides every existing child, then posts /event/syncEvent. Only after that request
 * succeeds does it fetch /event/getListEvent and create a pooled button for each event in the
 * response. A failed sync skips the list fetch and only logs.
 */
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using Proyecto26;
using UnityEngine.Events;
using SimpleJSON;
using Common;
using UnityEngine.UI;

public class SuKienManager : MonoBehaviour
{
    [SerializeField] GameObject objButtonBtnSuKien;
    List<CharacterEvent> dsSuKien = new List<CharacterEvent>();
    void OnEnable()
    {
        // Hiding every child first keeps buttons from a previous enable invisible, even when both
        // requests fail.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
        SyncEvent().Then(_ =>
        {
            GetListEvent();
        }).Catch((error) =>
        {
            Debug.Log("syncEvent error: " + error.Message);
        });
    }
    void GetListEvent()
    {
        dsSuKien.Clear();
        var promise = RestClient.Get<CharacterEventWrapper>(new CustomRequestHelper("/event/getListEvent")
        {
            EnableAuthorizationHeader = true
        }).Then(res =>
        {
            foreach (var item in res.CharacterEvents)
            {
                GameObject go = PoolManager.instance.CreateObj("BtnSuKien", objButtonBtnSuKien, transform);
                BtnSuKien btnSuKien = go.GetComponent<BtnSuKien>();
                btnSuKien.SetInfo(item);
            }
        });
        promise.Catch((error) =>
        {
            Debug.Log("GetListEvent error: " + error.Message);
        });
    }

    RSG.IPromise<ResponseHelper> SyncEvent()
    {
        return RestClient.Post(new CustomRequestHelper("/event/syncEvent")
        {
            EnableAuthorizationHeader = true
        });
    }
}
