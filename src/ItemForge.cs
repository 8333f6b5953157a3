/*
 * Shows one material a forge recipe needs: its icon, a background tinted by rarity and an
 * owned-versus-needed count coloured by whether there is enough.
 */
using Common.dto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemForge : MonoBehaviour
{
    [SerializeField] Image imgAvatar;
    [SerializeField] Image imgBg;
    [SerializeField] TextMeshProUGUI txtChecked;

    public void SetInfo(ItemRequireMaterialModel item)
    {
        imgAvatar.sprite = SpriteManager.instance.GetSprite(item.Avatar, item.Item.Type);
        imgBg.color = SpriteManager.GetColor(item.Rate);
        // Green once CurrentQuantity reaches Quantity, otherwise red; for example 3 owned of 5
        // needed shows red "3/5", and 5 of 5 shows green.
        txtChecked.text = (item.Quantity <= item.CurrentQuantity ? "<color=green>" : "<color=red>") + string.Format("{0}/{1}", item.CurrentQuantity, item.Quantity);
    }
}
