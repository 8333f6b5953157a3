/*
 * Message popup with a title and text that starts hidden and runs one optional action when closed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIThongBao : PopupBasic
{
    [SerializeField] private TextMeshProUGUI txtTitle;
    [SerializeField] private TextMeshProUGUI txtInfo;

    private UnityEngine.Events.UnityAction actionClose;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void SetInfo(string info, string title)
    {
        txtInfo.text = info;
        txtTitle.text = title;
    }
    public void AddActionClose(UnityEngine.Events.UnityAction action)
    {
        // Replaces any earlier action, so only one is held.
        actionClose = action;
    }
    public override void Close()
    {
        actionClose?.Invoke();
        base.Close();
        // Cleared after closing so a reused popup does not run it again.
        actionClose = null;
    }
}
