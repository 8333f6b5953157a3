/*
 * Market NPC that shows its panel while the local player stands in its trigger; the panel's
 * buttons open the market popup or the stall popup.
 */
using UnityEngine;

public class NPCChoTroi : NPCShopBasic
{
    [SerializeField]
    private GameObject objPanel;
    private void OnEnable()
    {
        // The panel starts hidden on every enable.
        objPanel.SetActive(false);
    }
    protected override void OpenMenu()
    {
        base.OpenMenu();
        objPanel.SetActive(true);
    }
    protected override void CloseMenu()
    {
        base.CloseMenu();
        objPanel.SetActive(false);
    }

    public void ClickChoTroi()
    {
        PopupManager.instance.CreateObj("UIChoTroi", "Prefabs/UI/ChoTroi/");
    }
    public void ClickGiangHang()
    {
        PopupManager.instance.CreateObj("UITreoBanHang", "Prefabs/UI/ChoTroi/");
    }
}
