using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item's level badge, coloured by the item's rate; SetNull hides it.
/// </summary>
public class ObjLv : MonoBehaviour
{
    [SerializeField] private Image imgBG;
    [SerializeField] private TextMeshProUGUI txtLv;

    public void SetInfo(int level, string rate = null)
    {
        gameObject.SetActive(true);
        txtLv.text = "Lv." + level;
        imgBG.color = SpriteManager.GetColor(rate);
    }

    public void SetNull()
    {
        gameObject.SetActive(false);
    }
}
