/*
 * Speech box whose setter also scrolls to the bottom, where a verticalNormalizedPosition of 0 is,
 * so the newest typed characters stay visible.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UINoiDungHoiThoai : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI txtNoiDung;
    [SerializeField] public ScrollRect scrollRect;

    public void SetNoiDung(string noiDung)
    {
        txtNoiDung.text = noiDung;
        scrollRect.verticalNormalizedPosition = 0;
    }

    public string GetNoiDung()
    {
        return txtNoiDung.text;
    }
}
