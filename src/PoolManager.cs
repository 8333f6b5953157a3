using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools instantiated objects by key: CreateObj hands back a hidden object of that key when there is
/// one, else a new clone of objInstall. Static, like PopupManager's pool, so ClearListPool can empty
/// it on sign-out.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public static PoolManager instance;

    private static readonly Dictionary<string, List<GameObject>> listPool = new Dictionary<string, List<GameObject>>();

    [SerializeField] private GameObject objAniWin;
    [SerializeField] private GameObject objAniLose;
    [SerializeField] private float timeAniEndGame = 1f;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The object comes back active, under tf and after its siblings.
    /// </summary>
    public GameObject CreateObj(string typeOfControl, GameObject objInstall, Transform tf)
    {
        if (!listPool.TryGetValue(typeOfControl, out List<GameObject> list))
        {
            list = new List<GameObject>();
            listPool.Add(typeOfControl, list);
        }
        list.RemoveAll(x => x == null);

        GameObject obj = list.Find(x => !x.activeSelf);
        if (obj == null)
        {
            obj = Instantiate(objInstall, tf);
            list.Add(obj);
        }
        else
        {
            obj.transform.SetParent(tf, false);
        }
        obj.SetActive(true);
        obj.transform.SetAsLastSibling();
        return obj;
    }

    public void Hide(string typeOfControl)
    {
        if (!listPool.TryGetValue(typeOfControl, out List<GameObject> list))
        {
            return;
        }
        foreach (GameObject obj in list)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the win or lose animation under tf, hidden again after timeAniEndGame seconds.
    /// </summary>
    public void CreateAniEndGame(bool isWin, Transform tf)
    {
        GameObject obj = isWin
            ? CreateObj("AniWin", objAniWin, tf)
            : CreateObj("AniLose", objAniLose, tf);
        obj.transform.localPosition = Vector3.zero;
        StartCoroutine(HideAfter(obj, timeAniEndGame));
    }

    private IEnumerator HideAfter(GameObject obj, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (obj != null)
        {
            obj.SetActive(false);
        }
    }

    public static void ClearListPool()
    {
        foreach (List<GameObject> list in listPool.Values)
        {
            foreach (GameObject obj in list)
            {
                if (obj != null) Destroy(obj);
            }
        }
        listPool.Clear();
    }
}
