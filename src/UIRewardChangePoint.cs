/*
 * Shows one exchange offer with its icon and required quantity. A click opens a UIXacNhanQua
 * confirmation that runs the callback given to SetInfo.
 */
using Proyecto26;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using Common;
public class UIRewardChangePoint : MonoBehaviour
{
    [SerializeField] private Image rewardImage;
    [SerializeField] private TextMeshProUGUI quantityText;

    RewardExchange rewardExchange;
    UnityAction onConfirm;

    void Start()
    {
        // The click handler is wired once in Start, so SetInfo can be called again to switch
        // offers without adding listeners.
        GetComponent<Button>().onClick.AddListener(OnCllick);
    }
    public void SetInfo(RewardExchange rewardExchange, UnityAction onConfirm)
    {
        this.rewardExchange = rewardExchange;
        rewardImage.sprite = SuKienHelper.GetIconItem(rewardExchange);
        quantityText.text = rewardExchange.RequireQuantity.ToString();
        this.onConfirm = onConfirm;
    }

    public void OpenChangePointPopup()
    {
        UIXacNhanQua confirmPopup = PopupManager.instance.CreateObj<UIXacNhanQua>("UIXacNhanQua", "Prefabs/UI/SuKien/", false);
        // The popup is given Quantity, while the slot itself shows RequireQuantity.
        confirmPopup.SetInfo(rewardExchange.Quantity.ToString(), rewardImage.sprite, onConfirm);
    }



    public void OnCllick()
    {
        OpenChangePointPopup();
    }
}
