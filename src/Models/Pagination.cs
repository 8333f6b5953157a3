using UnityEngine;

/// <summary>
/// Paging of a market list; Total counts the listings on all pages.
/// </summary>
[System.Serializable]
public class Pagination
{
    [SerializeField] private int total;
    public int Total
    {
        get { return total; }
        set { total = value; }
    }
}
