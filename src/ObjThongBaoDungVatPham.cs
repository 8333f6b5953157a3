using TMPro;
using UnityEngine;

/// <summary>
/// Short in-battle notice (an item or skill that can't be used), hidden again after timeShow
/// seconds.
/// </summary>
public class ObjThongBaoDungVatPham : MonoBehaviour
{
    public static ObjThongBaoDungVatPham instance;

    [SerializeField] private TextMeshProUGUI txtContent;
    [SerializeField] private float timeShow = 2f;

    private void Awake()
    {
        instance = this;
        txtContent.gameObject.SetActive(false);
    }

    public void SetContent(string content)
    {
        txtContent.text = content;
        txtContent.gameObject.SetActive(true);
        CancelInvoke(nameof(Hide));
        Invoke(nameof(Hide), timeShow);
    }

    private void Hide()
    {
        txtContent.gameObject.SetActive(false);
    }
}
