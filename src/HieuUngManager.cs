/*
 * Tracks the effect icons shown for the local player and for the opponent, each side kept in its
 * own dictionary keyed by item id and parented under its own transform. Add sends every entry of a
 * server item map to the player side when the sender equals the socket id recorded in OnEnable,
 * and to the enemy side otherwise. CheckRemove hides and drops any icon whose id no longer appears
 * in that player's itemSupportsUsing map. OnEnable must run before these calls, since it resets
 * both dictionaries and sets the id they compare against.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HieuUngManager : MonoBehaviour
{

    [SerializeField] private GameObject objInstall;
    [SerializeField] private Transform tfHieuUngPlayer;
    [SerializeField] private Transform tfHieuUngEnemy;

    /// <summary>
    /// Keys are server item ids, so a repeated id updates the existing icon's count instead of
    /// creating a second icon.
    /// </summary>
    private readonly Dictionary<string, ItemHieuUng> listHieuUngPlayer = new();
    private readonly Dictionary<string, ItemHieuUng> listHieuUngEnemy = new();

    private string IDPlayer = "";
    public static HieuUngManager instance;

    private void Awake()
    {
        instance = this;
    }


    public void OnEnable()
    {
        foreach (KeyValuePair<string, ItemHieuUng> entry in listHieuUngEnemy)
        {
            entry.Value.SetActive(false);
        }
        foreach (KeyValuePair<string, ItemHieuUng> entry in listHieuUngPlayer)
        {
            entry.Value.SetActive(false);
        }

        // Icons are deactivated before the dictionaries are cleared, so nothing from a previous
        // match stays visible or gets updated by later Add calls.
        listHieuUngEnemy.Clear();
        listHieuUngPlayer.Clear();
        IDPlayer = SocketManager.socket.Id;
    }


    public void Add(string from, SimpleJSON.JSONNode itemSupportsUsing)
    {
        if (from == IDPlayer)
        {
            //Add khi nguoi choi su dung hieu ung
            foreach (string id in itemSupportsUsing.Keys)
            {
                AddHieuUng(tfHieuUngPlayer, listHieuUngPlayer, id, itemSupportsUsing[id]["avatar"], itemSupportsUsing[id]["numberUsed"]);
            }
        }
        else
        {
            //Add khi doi thu su dung hieu ung
            foreach (string id in itemSupportsUsing.Keys)
            {
                AddHieuUng(tfHieuUngEnemy, listHieuUngEnemy, id, itemSupportsUsing[id]["avatar"], itemSupportsUsing[id]["numberUsed"]);
            }
        }
    }

    public void CheckRemove(SimpleJSON.JSONNode playersdata)
    {
        foreach (string id in playersdata.Keys)
        {
            if (id == IDPlayer)
            {
                // ToArray takes a snapshot, so entries can be removed inside the loop without
                // breaking the enumeration.
                foreach (KeyValuePair<string, ItemHieuUng> entry in listHieuUngPlayer.ToArray())
                {
                    if (!playersdata[id]["itemSupportsUsing"].HasKey(entry.Key))
                    {
                        entry.Value.SetActive(false);
                        listHieuUngPlayer.Remove(entry.Key);
                    }
                }
            }
            else
            {
                // Every id other than the local player's is checked against the single enemy
                // dictionary.
                foreach (KeyValuePair<string, ItemHieuUng> entry in listHieuUngEnemy.ToArray())
                {
                    if (!playersdata[id]["itemSupportsUsing"].HasKey(entry.Key))
                    {
                        entry.Value.SetActive(false);
                        listHieuUngEnemy.Remove(entry.Key);
                    }
                }
            }
        }

    }

    private void AddHieuUng(Transform tfAddHieuUng, Dictionary<string, ItemHieuUng> listHieuUng, string id, string avatar, int soluong = 0)
    {
        // A known id only has its count refreshed, while a new id gets a pooled object with the
        // avatar string passed as the pool name.
        if (listHieuUng.ContainsKey(id))
        {
            listHieuUng[id].SetSoLuong(soluong);
        }
        else
        {
            ItemHieuUng itemHieuUng = PoolManager.instance.CreateObj(avatar, objInstall, tfAddHieuUng).GetComponent<ItemHieuUng>();
            itemHieuUng.SetInfo(avatar, soluong);
            listHieuUng.Add(id, itemHieuUng);
        }
    }
}
