/*
 * Shows the remaining turn count as text on a label and can hide itself.
 */
using TMPro;
using UnityEngine;

public class MoreTurn : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtTurn;
    public void SetTurn(int turn)
    {
        this.txtTurn.text = $"CÒN {turn} LƯỢT";
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
