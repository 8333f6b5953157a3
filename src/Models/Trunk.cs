using UnityEngine;

/// <summary>
/// A chest; Avatar names its sprite (ruong_dong, ruong_bac, ruong_vang).
/// </summary>
[System.Serializable]
public class Trunk
{
    [SerializeField] private string trunk_id;
    public string Trunk_id
    {
        get { return trunk_id; }
        set { trunk_id = value; }
    }
    [SerializeField] private string name;
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    [SerializeField] private string avatar;
    public string Avatar
    {
        get { return avatar; }
        set { avatar = value; }
    }
}
