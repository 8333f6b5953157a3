/*
 * Displays a multiplier label as "x" plus the number, plays an explosion sound when shown, and
 * hides itself.
 */
using TMPro;
using UnityEngine;

public class StarCircluarExplosion : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtX;
    public void SetX(int x)
    {
        this.txtX.text = $"x{x}";
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        AudioManager.instance.Play("explodechess");
    }
}
