/*
 * NPC that opens the area picker popup when the local player enters its trigger and hides it on
 * exit.
 */
using UnityEngine;

public class NPCKhuVuc : NPCShopBasic
{

    public void SetKhu(int areaId)
    {

    }
    protected override void OpenMenu()
    {
        base.OpenMenu();
        PopupManager.instance.CreateObj<UIChuyenKhu>("UIChuyenKhu", "Prefabs/MapWordSpace/UI/ChuyenKhu/");
    }
    protected override void CloseMenu()
    {
        base.CloseMenu();
        PopupManager.HiddenPopup("UIChuyenKhu");
    }
}
