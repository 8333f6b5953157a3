using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the popups that PopupManager pools: closing only hides the popup, so the next CreateObj
/// shows the same instance again.
/// </summary>
public class PopupBasic : MonoBehaviour
{
    [SerializeField] protected Button btnClose;

    protected virtual void Start()
    {
        if (btnClose != null)
        {
            btnClose.onClick.AddListener(Close);
        }
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
