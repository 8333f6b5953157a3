using System;
using System.Collections.Generic;
using Common;
using CotTruyen;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Plays a conversation line by line next to speaker avatars, advancing when Continue is pressed.
/// SetHoiThoai loads the lines and resets the avatars. StartHoiThoai places the speech box and
/// types the current line. OnTiepTuc either finishes the line being typed or moves to the next one.
/// After the last line the popup closes and the static actionOnTiepTuc runs once. It is then reset
/// to CotTruyenManager.NextCotTruyen.
/// </summary>
public class UIHopThoai2 : PopupBasic
{
    [SerializeField] Button btnSkip;
    [SerializeField] Button btnTiepTuc;
    bool isTyping = false;
    bool isStop = false;
    [SerializeField] UIGroupNoiDungHoiThoai uIGroupNoiDungHoiThoai;
    [SerializeField] List<Transform> tfPositionTaoAvatar;
    /// <summary>
    /// Maps a speaker name to its avatar and the slot index in tfPositionTaoAvatar it was placed
    /// at.
    /// </summary>
    [SerializeField] Dictionary<string, (UIAvatar, int)> listAvatar = new Dictionary<string, (UIAvatar, int)>();
    [SerializeField] GameObject objUIAvatarPlayerInstall;
    /// <summary>
    /// Static, so the callback is shared by every instance and stays set until a dialogue ends or
    /// SetActionOnTiepTuc replaces it.
    /// </summary>
    public static UnityAction actionOnTiepTuc;
    int indexContent;
    string[][] hoithoai;

    void Awake()
    {
        btnTiepTuc.onClick.AddListener(OnTiepTuc);
        btnSkip.onClick.AddListener(Skip);
    }

    void OnEnable()
    {
        isStop = false;
    }

    /// <summary>
    /// A line is complete either when the loop reaches the end or when OnTiepTuc clears isTyping
    /// and the full text is written. In both cases isTyping ends false, so the next Continue press
    /// advances.
    /// </summary>
    async UniTask TextTyping(string text, UINoiDungHoiThoai txtContent)
    {
        isTyping = true;
        txtContent.SetNoiDung(string.Empty);

        for (int i = 0; i < text.Length; i++)
        {
            if (isStop)
            {
                return;
            }

            if (!isTyping)
            {
                txtContent.SetNoiDung(text);
                isTyping = false;
                return;
            }
            txtContent.SetNoiDung(txtContent.GetNoiDung() + text[i].ToString());
            await UniTask.Delay(0);
        }
        isTyping = false;
    }

    /// <summary>
    /// Example: with 4 lines, indexContent becomes 4, so OnTiepTuc (isTyping is now false) raises
    /// it to 5, which is at least 4, and the popup closes and runs the callback.
    /// </summary>
    public void Skip()
    {
        isStop = true;
        isTyping = false;
        indexContent = hoithoai.Length;
        OnTiepTuc();
    }

    public void SetActionOnTiepTuc(UnityAction action)
    {
        actionOnTiepTuc = null;
        actionOnTiepTuc = action;
    }

    public void ResetToMain()
    {
        actionOnTiepTuc = null;
        actionOnTiepTuc = CotTruyenManager.NextCotTruyen;
    }

    /// <summary>
    /// The first press while a line is typing only completes it; a later press advances to the next
    /// line.
    /// </summary>
    void OnTiepTuc()
    {
        if (isTyping)
        {
            isTyping = false;
            return;
        }

        indexContent++;
        uIGroupNoiDungHoiThoai.SetActive(false);

        if (indexContent >= hoithoai.Length)
        {
            // The callback runs after Close and before ResetToMain, so it fires once, and the next
            // conversation defaults to NextCotTruyen unless a caller sets another action.
            Close();
            actionOnTiepTuc?.Invoke();
            ResetToMain();
            return;
        }
        StartHoiThoai();
    }

    public void SetHoiThoai(string[][] hoithoai)
    {
        // A null conversation shows nothing and runs the pending callback straight away.
        if (hoithoai == null)
        {
            actionOnTiepTuc?.Invoke();
            ResetToMain();
            return;
        }
        indexContent = 0;
        // Avatars from the previous conversation are hidden and forgotten, so slot numbering
        // starts again at 0.
        foreach (var avatar in listAvatar)
        {
            avatar.Value.Item1.SetActive(false);
        }
        listAvatar.Clear();
        this.hoithoai = hoithoai;
        StartHoiThoai();
    }

    public async UniTask StartHoiThoai()
    {
        await UniTask.Delay(10);
        string[] content = hoithoai[indexContent];
        string avatarname = content[0];
        string text = content[1];
        // A new speaker takes the next free slot: the first speaker gets slot 0 and the second
        // gets slot 1, which also gets SetFace(true).
        int slotIndex = listAvatar.Count;

        // A line with no speaker name is narration and is shown at slot 3's position without
        // creating an avatar.
        if (avatarname == null)
        {
            uIGroupNoiDungHoiThoai.SetActive(true);
            uIGroupNoiDungHoiThoai.SetPostion(tfPositionTaoAvatar[3].position);
            await TextTyping(text, uIGroupNoiDungHoiThoai.uinoidung);
        }
        else
        {
            if (!listAvatar.ContainsKey(avatarname))
            {
                var avatar = PoolManager.instance.CreateObj("UIAvatarPlayer", objUIAvatarPlayerInstall, tfPositionTaoAvatar[slotIndex]).GetComponent<UIAvatarPlayer>();
                avatar.SetFace(slotIndex == 1);
                listAvatar.Add(avatarname, (avatar, slotIndex));
                avatar.SetDefault();
            }
            else
            {
                // A speaker seen before reuses the slot it was first given, so its box appears
                // beside the same avatar.
                slotIndex = listAvatar[avatarname].Item2;
            }
            uIGroupNoiDungHoiThoai.SetActive(true);
            uIGroupNoiDungHoiThoai.SetPostion(tfPositionTaoAvatar[slotIndex].position);
            await TextTyping(text, uIGroupNoiDungHoiThoai.uinoidung);
        }



    }

    void OnDisable()
    {
        isStop = true;
        isTyping = false;
        Close();
    }
}
