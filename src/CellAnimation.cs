/*
 * Deactivates its own GameObject when AnObject is called.
 */
using UnityEngine;

public class CellAnimation : MonoBehaviour
{
    public void AnObject()
    {
        gameObject.SetActive(false);
    }
}
