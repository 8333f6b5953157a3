/*
 * Fills one area-switch button with the area number as its label, a tint picked from the area's
 * player count, and a single click action.
 */
using UnityEngine;
using UnityEngine.UI;

using Proyecto26;
using Common;

using UnityEngine.Events;

using SimpleJSON;
using TMPro;
public class ButtonItemChuyenKhu : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtKhu;
    [SerializeField] private Button btnClick;

    public void SetInfo(int khu, int soluongnguoi, UnityAction action)
    {
        txtKhu.text = khu.ToString();
        btnClick.image.color = MapWorldSpaceSetting.GetColorKhu(soluongnguoi);
        // Pooled buttons are reused, so listeners from an earlier use are dropped first.
        btnClick.onClick.RemoveAllListeners();
        btnClick.onClick.AddListener(action);
    }
}
