/*
 * Shows a formatted coin amount with an optional add button that opens the shop.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICoin : MonoBehaviour
{
    public bool IsShowButtonAdd = true;

    [SerializeField] private TextMeshProUGUI txtValue;
    [SerializeField] private Button btnAdd;

    public void SetInfo(int value)
    {
        txtValue.text = value.ToStringN0();
    }

    public void ShowButtonAdd(bool show)
    {
        IsShowButtonAdd = show;
        btnAdd.gameObject.SetActive(show);
        // Showing the button pulls the text's right edge in by 48 so the two do not overlap;
        // hiding it restores the full width.
        txtValue.rectTransform.offsetMax = new Vector3(show ? -48 : 0, txtValue.rectTransform.offsetMax.y);
    }

    private void Start()
    {
        btnAdd.onClick.AddListener(() =>
        {
            UIShop.CreateShop();
        });
    }
}
