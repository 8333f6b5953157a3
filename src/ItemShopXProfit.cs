/*
 * Shows one shop entry with an icon, info text and a price drawn on its buy button, plus the buy
 * action.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemShopXProfit : MonoBehaviour
{
    [SerializeField] private Image imgAvatar;
    [SerializeField] private TextMeshProUGUI txtInfo;
    [SerializeField] private Button btnBuy;
    private TextMeshProUGUI txtPrice;

    /// <summary>
    /// txtPrice is found among the button's children on each enable, so SetInfo works only after
    /// the object has been enabled at least once.
    /// </summary>
    public void OnEnable()
    {
        txtPrice = btnBuy.GetComponentInChildren<TextMeshProUGUI>();
    }

    public void SetInfo(string avatar, string info, int price, UnityEngine.Events.UnityAction action)
    {
        imgAvatar.sprite = SpriteManager.instance.Get_Shop(avatar);
        txtInfo.text = info;
        // "N0" gives group separators and no decimals, e.g. 1500000 becomes "1,500,000" under an
        // English culture.
        txtPrice.text = price.ToString("N0");
        btnBuy.onClick.RemoveAllListeners();
        btnBuy.onClick.AddListener(action);
    }
}
