/*
 * Builds a player avatar by forwarding each body slot to BodyAvatarUI. SetAvatar with an item list
 * resets every slot through SetDefault, then routes each item's LevelItemInfo.Avatar to the slot
 * that matches its Item.Type. Items of other types are ignored, and a later item of the same type
 * overwrites an earlier one. The list is kept for GetItems. SetFace mirrors the body, and pause or
 * play toggle the Animator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class UIAvatarPlayer : UIAvatar
{
    [SerializeField] private BodyAvatarUI body;
    [SerializeField] private TextMeshProUGUI txtName;
    private List<ItemInfoModel> items;
    [SerializeField] private Animator animator;
    [SerializeField] private Transform tfBody;

    private void SetEye(string pathEye)
    {
        body.SetEye(pathEye);
    }

    private void SetQuanAo(string path)
    {
        body.SetQuanAo(path);
    }

    public void SetVuKhi(string path)
    {
        body.SetVuKhi(path);
    }

    public void SetToc(string id)
    {
        body.SetToc(id);
    }

    private void SetMu(string id = "")
    {
        body.SetMu(id);
    }

    private void SetAoChoang(string id = "")
    {
        body.SetAoChoang(id);
    }

    public void SetDefault()
    {
        // These fixed ids are passed straight to the body, and the Mu and AoChoang slots are given
        // empty strings.
        SetEye("50004");
        SetToc("48750");
        SetMu("");
        SetQuanAo("1060091-1040103-1082010-1072133");
        SetAoChoang("");
        SetVuKhi("1300000");
    }

    public override void SetAvatar(string data)
    {
    }

    public override void SetAvatar(List<ItemInfoModel> items)
    {
        // Resetting first stops slots that no item covers from keeping parts from the previous
        // avatar.
        SetDefault();
        // This holds the caller's list reference, not a copy. It is stored before the loop, so
        // GetItems returns it even if the loop throws.
        this.items = items;
        // An exception, for example a null Item or LevelItemInfo, is logged and ends the loop.
        // Slots already set keep their values and the rest stay at defaults.
        try
        {
            foreach (ItemInfoModel item in items)
            {
                // Weapon types are a set tested with Contains, while the others are single
                // constants. Only the first matching branch runs.
                if (ITEM_TYPE.TRANG_BI_VU_KHIS.Contains(item.Item.Type))
                {
                    SetVuKhi(item.LevelItemInfo.Avatar);
                }
                else if (item.Item.Type == ITEM_TYPE.THOI_TRANG_MAT)
                {
                    SetEye(item.LevelItemInfo.Avatar);
                }
                else if (item.Item.Type == ITEM_TYPE.THOI_TRANG_TOC)
                {
                    SetToc(item.LevelItemInfo.Avatar);
                }
                else if (item.Item.Type == ITEM_TYPE.THOI_TRANG_MU)
                {
                    SetMu(item.LevelItemInfo.Avatar);
                }

                else if (item.Item.Type == ITEM_TYPE.THOI_TRANG_QUAN_AO)
                {
                    SetQuanAo(item.LevelItemInfo.Avatar);
                }

                else if (item.Item.Type == ITEM_TYPE.THOI_TRANG_AO_CHOANG)
                {
                    SetAoChoang(item.LevelItemInfo.Avatar);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public void SetName(string name)
    {
        txtName.text = name;
    }

    public void SetFace(bool IsLeft = true)
    {
        // IsLeft, true by default, gives an x scale of -1 and flips tfBody horizontally. False
        // gives 1.
        tfBody.localScale = new Vector3(IsLeft ? -1 : 1, 1, 1);
    }

    public override void PauseAnimation()
    {
        animator.enabled = false;
    }

    public override void PlayAnimation()
    {
        animator.enabled = true;
    }

    public List<ItemInfoModel> GetItems()
    {
        return items;
    }
}
