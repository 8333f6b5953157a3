/*
 * One area entry in a list: it shows an icon and a label, wires a click action, and hides its
 * new-message badge on each setup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemKhuVuc : MonoBehaviour
{
    [SerializeField]
    private Image imgAvatar;
    [SerializeField]
    private TextMeshProUGUI txtInfo;
    [SerializeField]
    private GameObject newMessage;
    [SerializeField]
    private Button btnClick;

    public void SetInfo(string avatar, string info, UnityAction action)
    {
        txtInfo.text = info;
        imgAvatar.sprite = SpriteManager.instance.Get_IconKhuVuc(avatar);
        // Clearing listeners first means an entry that is set up again runs only the newest
        // action.
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(action);
        ShowMessage(false);
    }

    public void ShowMessage(bool value)
    {
        newMessage.SetActive(value);
    }
}
