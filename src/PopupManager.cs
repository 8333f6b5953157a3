/*
 * Creates and reuses UI popups, keyed by string, under this object's transform. Each key maps to
 * one PopupBasic in the static listPool. The first request instantiates a prefab, given directly
 * or loaded from Resources by path, and later requests reactivate the pooled one. CreateThongBao
 * and ShowReqExMessage build on this to show a notice whose text comes from a request error's JSON
 * body, and ClearListPool destroys every pooled popup and empties the pool.
 */
using System.Collections.Generic;
using System.Linq;
using Proyecto26;
using SimpleJSON;
using UnityEngine;

//Manage the spawning of screens in the game
public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;

    [SerializeField] private RuntimeAnimatorController popupAnimatorController;

    /// <summary>
    /// Static, so pooled popups are shared across PopupManager instances until ClearListPool is
    /// called.
    /// </summary>
    public static Dictionary<string, PopupBasic> listPool = new Dictionary<string, PopupBasic>();

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Unknown keys are ignored, and a hidden popup stays in the pool.
    /// </summary>
    public static void HiddenPopup(string key)
    {
        if (listPool.ContainsKey(key))
        {
            listPool[key].SetActive(false);
        }
    }

    public PopupBasic CreateObj(string key, GameObject objInstall)
    {
        PopupBasic popup;
        if (!listPool.ContainsKey(key))
        {
            popup = Instantiate(objInstall, transform).GetComponent<PopupBasic>();
            listPool.Add(key, popup);
        }
        else
            popup = listPool[key];

        popup.SetActive(true);
        return popup;
    }

    /// <summary>
    /// The prefab is loaded from path plus nameobj, but it is pooled under key, so the same prefab
    /// can be pooled under several keys.
    /// </summary>
    public PopupBasic CreateObj(string key, string path, string nameobj)
    {
        PopupBasic popup;
        if (!listPool.ContainsKey(key))
        {
            popup = Instantiate(Resources.Load<GameObject>(path + nameobj),
                transform).GetComponent<PopupBasic>();
            listPool.Add(key, popup);
        }
        else
            popup = listPool[key];

        popup.SetActive(true);
        return popup;
    }

    /// <summary>
    /// Loads the prefab from path plus key. The Animator is added only when the popup is first
    /// built, so useAnimation has no effect on a popup already pooled. Moving it to the last
    /// sibling draws it above the other popups under this parent.
    /// </summary>
    public PopupBasic CreateObj(string key, string path, bool useAnimation = false)
    {
        PopupBasic popup;
        if (!listPool.ContainsKey(key))
        {
            popup = Instantiate(Resources.Load<GameObject>(path + key),
                transform).GetComponent<PopupBasic>();

            if (useAnimation && popup.GetComponent<Animator>() == null)
            {
                popup.gameObject.AddComponent<Animator>().runtimeAnimatorController = popupAnimatorController;
            }

            popup.transform.SetParent(transform);
            listPool.Add(key, popup);
        }
        else
            popup = listPool[key];

        popup.SetActive(true);

        popup.transform.SetAsLastSibling();

        return popup;
    }

    /// <summary>
    /// Pools the PopupBasic component but returns the component T from the same object.
    /// </summary>
    public T CreateObj<T>(string key, string path, bool useAnimation = false)
    {
        GameObject popup;
        if (!listPool.ContainsKey(key))
        {
            popup = Instantiate(Resources.Load<GameObject>(path + key),
                transform);
            if (useAnimation && popup.GetComponent<Animator>() == null)
            {
                popup.gameObject.AddComponent<Animator>().runtimeAnimatorController = popupAnimatorController;
            }
            popup.transform.SetParent(transform);
            listPool.Add(key, popup.GetComponent<PopupBasic>());
        }
        else
            popup = listPool[key].gameObject;

        popup.SetActive(true);

        popup.transform.SetAsLastSibling();

        return popup.GetComponent<T>();
    }

    public UIThongBao CreateThongBao(string info, string title = "Thông báo")
    {
        UIThongBao thongBao = CreateObj("UIThongBao", "Prefabs/UI/") as UIThongBao;
        thongBao.SetInfo(info, title);

        return thongBao;
    }

    /// <summary>
    /// A message array is joined with one entry per line; with no message field, the exception's
    /// own Message is shown.
    /// </summary>
    public void ShowReqExMessage(RequestException requestException)
    {
        JSONNode json = JSON.Parse(requestException.Response);
        if (json["message"] != null)
        {
            if (json["message"].IsArray)
            {
                CreateThongBao(
                    string.Join("\n", json["message"].Linq.Select(x => x.Value.Value.ToString()).ToArray()), "Thông báo");
            }
            else
                CreateThongBao(json["message"].Value.ToString(), "Thông báo");
        }
        else
            CreateThongBao(requestException.Message, "Thông báo");
    }

    public static void ClearListPool()
    {
        // Copying the values with ToList means the loop does not run over the dictionary itself.
        // Null entries, which Unity reports for popups already destroyed, are skipped.
        listPool.Values.ToList().ForEach(x =>
        {
            if (x != null) Destroy(x.gameObject);
        });
        listPool.Clear();
    }
}
