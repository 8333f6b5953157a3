using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An effect icon beside a fighter: the support item in use and how many times it was used.
/// </summary>
public class ItemHieuUng : MonoBehaviour
{
    [SerializeField] private Image avatar;
    [SerializeField] private TextMeshProUGUI txtSoLuong;

    public void SetInfo(string idAvatar, int soluong)
    {
        avatar.sprite = SpriteManager.instance.GetSprite(idAvatar, "");
        SetSoLuong(soluong);
    }

    public void SetSoLuong(int soluong)
    {
        txtSoLuong.text = soluong.ToString();
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
