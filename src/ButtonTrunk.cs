/*
 * Shows a count and a sprite on a clickable button, counts down on each Open call and hides the
 * button once the count reaches zero.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonTrunk : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private TextMeshProUGUI txtSoLuong;
    [SerializeField] private Button btnClick;
    private int soluong;
    public void SetInfo(int soluong, string avatar, UnityAction actionClick)
    {
        txtSoLuong.text = soluong.ToString();
        image.sprite = SpriteManager.instance.GetSpriteTrunk(avatar);
        // Clearing old listeners first means a reused button fires only the newest action.
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(actionClick);
        this.soluong = soluong;
    }
    public void Open()
    {
        soluong--;
        txtSoLuong.text = soluong.ToString();
        // For example, a count of 1 becomes 0 here and deactivates the object.
        if (soluong <= 0)
        {
            SetActive(false);
        }
    }
    public void SetActive(bool value)
    {
        this.gameObject.SetActive(value);
    }
}
