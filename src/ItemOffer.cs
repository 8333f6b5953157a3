/*
 * Sets the row's avatar sprite by name and its info text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemOffer : MonoBehaviour
{
    [SerializeField] private Image imgAvatar;
    [SerializeField] private TextMeshProUGUI txtInfo;

    public void SetInfo(string avatar, string info)
    {
        imgAvatar.sprite = SpriteManager.instance.GetSprite(avatar);
        txtInfo.text = info;
    }
}
