using UnityEngine;

/// <summary>
/// A chest the character owns, with how many of it.
/// </summary>
[System.Serializable]
public class TrunkWrapper
{
    [SerializeField] private Trunk trunk;
    public Trunk Trunk
    {
        get { return trunk; }
        set { trunk = value; }
    }
    [SerializeField] private int quantity;
    public int Quantity
    {
        get { return quantity; }
        set { quantity = value; }
    }
}
