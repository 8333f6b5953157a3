/*
 * Shows an opening story as a list of lines inside a dialogue text box. SetNoiDung stores the
 * lines, and Play starts the typing. The first ten lines appear at once, and each further line
 * appears 200 ms after the one before it.
 */
using Cysharp.Threading.Tasks;
using System;
using TMPro;
using UnityEngine;

public class UICotTruyenMoDau : PopupBasic
{
    [SerializeField] private UINoiDungHoiThoai txtContent;
    #region Value
    private string[] noidung;
    #endregion
    #region API
    public void SetNoiDung(string[] data)
    {
        noidung = data;
    }
    #endregion
    public void Play()
    {
        TextTyping();
    }

    /// <summary>
    /// Start is overridden with an empty body, so the base popup's start-up logic does not run for
    /// this popup.
    /// </summary>
    protected override void Start() { }

    public void AddActionClose(UnityEngine.Events.UnityAction action)
    {
        // The close button runs the caller's action and then closes the popup.
        btnClose.onClick.AddListener(() =>
        {
            action?.Invoke();
            btnClose.onClick.RemoveListener(action);
            Close();
        });
    }

    async UniTask TextTyping()
    {
        // The size and colour tags are set first, so every appended line is shown with them.
        txtContent.SetNoiDung("<size=48><color=white>");
        // The loop reads indices 0 to 9 without a bounds check, so the array needs at least ten
        // lines.
        for (int i = 0; i < 10; i++)
        {
            txtContent.SetNoiDung(txtContent.GetNoiDung() + "<br>" + noidung[i]);
        }
        for (int i = 10; i < noidung.Length; i++)
        {
            txtContent.SetNoiDung(txtContent.GetNoiDung() + "<br>" + noidung[i]);
            // Awaiting the delay after each appended line is what makes the later lines appear one
            // at a time.
            await UniTask.Delay(200);
        }
    }
}
