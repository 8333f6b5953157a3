/*
 * Confirmation popup with three SetInfo forms: claiming a task reward, buying an event pass and
 * exchanging points. Each form sets the name, the icon and the confirm button's label, and stores
 * the action to run. The confirm listener is added once in Start; pressing it runs the stored
 * action, if any, and then closes the popup.
 */
using Common;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIXacNhanQua : PopupBasic
{
    [SerializeField]
    private TextMeshProUGUI txtName;

    [SerializeField]
    private TextMeshProUGUI txtBtnConfirm;

    [SerializeField]
    private TextMeshProUGUI txtQuantity;

    [SerializeField]
    private Image avatar;

    [SerializeField]
    private Button btnConfirm;

    private DailyData dailyData;

    private UnityEngine.Events.UnityAction acctionConfirm;

    protected override void Start()
    {
        base.Start();
        btnConfirm.onClick.AddListener(OnClickConfirm);
    }

    public void SetInfo(string taskName, Sprite icon, int rewardQuantity, UnityAction acctionConfirm)
    {
        txtName.text = taskName;
        txtQuantity.text = rewardQuantity.ToString();

        txtBtnConfirm.text = $"Nhận Quà";
        avatar.sprite = icon;
        this.acctionConfirm = acctionConfirm;
    }

    public void SetInfo(string requireType, int requireQuantity, string passType, int passQuantity, Sprite icon, UnityAction acctionConfirm)
    {
        txtName.text = $"Pass Nhiệm Vụ";

        avatar.sprite = icon;
        // The button shows the cost of the pass, its required type followed by the quantity.
        txtBtnConfirm.text = $"{requireType} {requireQuantity}";
        this.acctionConfirm = acctionConfirm;
    }

    public void SetInfo(string quantity, Sprite icon, UnityAction acctionConfirm)
    {
        txtName.text = $"Đôi Điểm";
        txtQuantity.text = quantity;

        avatar.sprite = icon;
        txtBtnConfirm.text = "Đổi";
        this.acctionConfirm = acctionConfirm;
    }

    public void OnClickConfirm()
    {
        // The action runs before Close, and the popup closes even when no action was set.
        acctionConfirm?.Invoke();
        Close();
    }
}
