/*
 * Scene singleton that forwards object lookups by id to its ScripTableSkill asset, which returns
 * null for unknown ids.
 */
using UnityEngine;

public class ScripTableManager : MonoBehaviour
{
    public static ScripTableManager instance;

    [SerializeField] private ScripTableSkill spriteObject;

    private void Awake() => instance = this;

    public GameObject GetObject(string id)
    {
        return spriteObject.GetObj(id);
    }
}
