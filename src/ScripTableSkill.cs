/*
 * Asset of named prefabs, indexed into a dictionary in OnEnable so that GetObj can look them up by
 * name and return null for unknown names.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "NewSpriteTable", menuName = "ScriptableObjects/Item Object Table")]
public class ScripTableSkill : ScriptableObject
{
    public List<ItemObject> skillObjects;

    private readonly Dictionary<string, GameObject> objDictionary = new Dictionary<string, GameObject>();

    /// <summary>
    /// Dictionary.Add throws on a repeated Name, so every entry needs a distinct name.
    /// </summary>
    void OnEnable()
    {
        foreach (var item in skillObjects)
        {
            objDictionary.Add(item.Name, item.objSkill);
        }
    }

    public GameObject GetObj(string name)
    {
        if (objDictionary.ContainsKey(name))
            return objDictionary[name];
        return null;
    }
}

[System.Serializable]
public class ItemObject
{
    public string Name;
    public GameObject objSkill;
}
