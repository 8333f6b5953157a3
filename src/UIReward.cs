/*
 * Draws a single reward slot, either a pass with its lock overlay or a plain reward. It sets the
 * icon, the quantity, the check mark and the click action.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIReward : MonoBehaviour
{
    [SerializeField] public Image rewardImage;
    [SerializeField] TextMeshProUGUI quantityText;
    [SerializeField] Button btnClick;
    [SerializeField] GameObject objLock;
    [SerializeField] GameObject objCheck;

    public void SetInfo(Pass pass, bool lockPass, UnityEngine.Events.UnityAction onClick)
    {
        rewardImage.sprite = SuKienHelper.GetIconItem(pass);
        quantityText.text = pass.PassQuantity.ToString();
        // The slot is set up again on each SetInfo call. Without this clearing, one click would
        // fire every earlier callback.
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(onClick);
        objLock.SetActive(lockPass);
        objCheck.SetActive(pass.IsRewarded);
    }

    public void SetInfo(Reward reward, UnityEngine.Events.UnityAction onClick)
    {
        rewardImage.sprite = SuKienHelper.GetIconItem(reward);
        quantityText.text = reward.Quantity.ToString();
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(onClick);
        objLock.SetActive(false);
        objCheck.SetActive(reward.IsRewarded);
    }

}
