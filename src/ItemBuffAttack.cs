using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A support item's button in the battle bag: its icon, the count left, and the action that uses it.
/// </summary>
public class ItemBuffAttack : MonoBehaviour
{
    [SerializeField] private Image avatar;
    [SerializeField] private TextMeshProUGUI txtSoLuong;
    [SerializeField] private Button btnClick;

    public void SetInfo(string idAvatar, int soluong, UnityAction action)
    {
        avatar.sprite = SpriteManager.instance.GetSprite(idAvatar, "");
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(action);
        SetNumber(soluong);
    }

    /// <summary>
    /// An item with none left can't be pressed.
    /// </summary>
    public void SetNumber(int soluong)
    {
        txtSoLuong.text = soluong.ToString();
        btnClick.interactable = soluong > 0;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
