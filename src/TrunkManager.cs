/*
 * Lists the player's trunks from the server as buttons under this object and, when a button is
 * clicked, asks the server to open that trunk and shows each returned item in its own popup, one
 * after another. Enabling the object hides every existing child and fetches the list again, so the
 * buttons always reflect the latest response. Opening a trunk parses the item list, then a
 * coroutine walks it as a queue and waits for each popup's close callback before creating the
 * next. The static instance is set in Awake, so the most recently awakened component is the one it
 * holds.
 */
using Common;
using Proyecto26;
using RSG;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrunkManager : MonoBehaviour
{
    [SerializeField]
    private GameObject objButtonTrunkInstall;

    public static TrunkManager instance;

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        ResetUITrunk();
    }

    public void ResetUITrunk()
    {
        // Children are only deactivated, not destroyed, so the old buttons disappear before the
        // new list is built from the response.
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }

        GetListTrunk();
    }

    private void GetListTrunk()
    {
        dsRuong.Clear();

        RestClient.Get(new CustomRequestHelper("/trunk/listTrunk")
        {
            EnableAuthorizationHeader = true,
        })
        .Then(res =>
        {
            JSONNode jSON = JSON.Parse(res.Text);
            // The response's first element must be the array of trunks; each entry is turned back
            // into a JSON string so JsonUtility can map it onto TrunkWrapper.
            foreach (var trunkRaw in jSON[0].AsArray)
            {
                TrunkWrapper trunk = JsonUtility.FromJson<TrunkWrapper>(trunkRaw.Value.ToString());
                var btnTrunk = PoolManager.instance.CreateObj("ButtonTrunk", objButtonTrunkInstall, transform).GetComponent<ButtonTrunk>();

                // The click handler captures this iteration's trunk and button, so each button
                // opens its own trunk id.
                btnTrunk.SetInfo(trunk.Quantity, trunk.Trunk.Avatar, () =>
                {
                    OpenTrunk(trunk.Trunk.Trunk_id, btnTrunk);
                });
            }
        });
    }

    private void OpenTrunk(string trunk_id, ButtonTrunk btnTrunk)
    {
        IPromise promise = RestClient.Post(new CustomRequestHelper("/trunk/openTrunk")
        {
            EnableAuthorizationHeader = true,
            BodyString = new JSONObject()
            {
                ["trunkId"] = trunk_id
            }.ToString()
        }).Then(res =>
        {
            btnTrunk.Open();
            // The first element of the open response holds the array of items won; it becomes the
            // queue that PlayAniTrunk drains.
            JSONNode jsonNode = JSON.Parse(res.Text)[0];
            List<SubItem> subItemsAniTrunk = new List<SubItem>();
            foreach (var itemRaw in jsonNode.AsArray)
            {
                SubItem subItem = JsonUtility.FromJson<SubItem>(itemRaw.Value.ToString());
                subItemsAniTrunk.Add(subItem);
            }

            StartCoroutine(PlayAniTrunk(subItemsAniTrunk));
        });

        // Catch is attached to the promise returned by Then, so it also receives errors thrown
        // inside the success handler, not only request failures.
        promise.Catch(err =>
        {
            PopupManager.instance.CreateThongBao(err.Message, "Thông báo");
        });
    }

    IEnumerator PlayAniTrunk(List<SubItem> subItemsAniTrunk)
    {
        // Works as a queue: only the head item gets a popup, and its close callback removes it and
        // releases the wait. With three items, three popups appear in server order, each created
        // only after the previous one closes.
        while (subItemsAniTrunk.Count > 0)
        {
            bool next = false;

            var obj = PopupManager.instance.CreateObj<UITrunkAni>("UITrunkAni", "Prefabs/UI/Trunk/", false);
            obj.SetInfo(subItemsAniTrunk[0], () =>
            {
                subItemsAniTrunk.RemoveAt(0);
                next = true;
            });
            
            // Polls once per frame; if a popup never calls back, the coroutine stays here.
            while (!next)
            {
                yield return null;
            }
        }

        // Runs only after the queue is empty.
        Spinner.instance.Hide();
    }

    List<TrunkWrapper> dsRuong = new List<TrunkWrapper>();
}
