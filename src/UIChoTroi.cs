/*
 * Runs the market screen where the player browses listings and buys one. Enabling the popup
 * refreshes the money label and loads the current page of listings into the list component.
 * Clicking a listing opens a confirmation popup, and confirming it posts the purchase. A
 * successful purchase reloads the listings and the money, and a failed one shows a message. The
 * last confirmation popup is kept in a field so that closing the success notice can also close it.
 */
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UIChoTroi : PopupBasic
{
    public bool IsOpen
    {
        get { return gameObject.activeSelf; }
    }

    #region UI Chợ Trời
    [SerializeField] private TextMeshProUGUI txtMoney;
    [SerializeField] private UIDSItemChoTroi dsItemChoTroi;
    public static UIChoTroi instance;
    #endregion
    #region popup enum
    private UIXacNhanMuaChoTroi popupXacNhanMua;
    #endregion
    #region Unity Method
    private void Awake()
    {
        instance = this;
    }

    #endregion

    /// <summary>
    /// Each time the popup is shown, the money and the listings are fetched again, so data changed
    /// while it was hidden is picked up.
    /// </summary>
    public void OnEnable()
    {
        LoadMoney();
        LoadDSItemChoTroi();
    }

    private void LoadMoney()
    {
        // The money label is written only after the user info has been refreshed. "N0" adds group
        // separators and drops decimals, so 1234567 shows as "1,234,567" under an English culture.
        _ = CharacterManager.instance.RefeshUserInfo().ContinueWith(_ =>
        {
            txtMoney.text = CharacterManager.money.ToString("N0");
        });
    }
    private void LoadDSItemChoTroi()
    {
        _ = dsItemChoTroi.GetDSItems().ContinueWith(items =>
        {
            // The cards are filled before the click action is attached. Each card's AddAction
            // clears its old listeners, so reloading does not stack handlers.
            dsItemChoTroi.LoadDSItem();
            dsItemChoTroi.SetActionOnClickItem(OnClickItemDsChoTroi);
        });
    }
    #region Handle UI Event
    public void OpenShop()
    {
        UIShop popup = (UIShop)PopupManager.instance.CreateObj("UIShop", "Prefabs/UI/Shop/");
        // When the shop closes, the money is read again because buying in the shop can change it.
        popup.SetCallBackActionOnDisable(() =>
        {
            LoadMoney();
        });
    }
    public void OnClickItemDsChoTroi(SellingItemInfoModel item)
    {
        // The reference is stored so the purchase success handler can close this confirmation
        // popup later.
        popupXacNhanMua = (UIXacNhanMuaChoTroi)PopupManager.instance.CreateObj("UIXacNhanMuaChoTroi", "Prefabs/UI/ChoTroi/");
        popupXacNhanMua.SetInfo(item);
        popupXacNhanMua.SetOnClickConfirm(OnConfirmBuy);
    }
    public void OnConfirmBuy(SellingItemInfoModel item)
    {
        // The spinner stays up until the request ends, and both the success path and the failure
        // path hide it.
        Spinner.instance.Show();
        JSONObject jsonObject = new()
        {
            ["sellingItemId"] = item.SellingItemId
        };
        CustomRequestHelper request = new("/market/buySellingItem")
        {
            EnableAuthorizationHeader = true,
            BodyString = jsonObject.ToString()
        };
        var promise = RestClient.Post(request).Then(response =>
        {
            // The notice is shown first, and closing it also closes the confirmation popup, so the
            // player sees the result before the popup disappears.
            UIThongBao thongbao = PopupManager.instance.CreateThongBao("Mua thành công. Bạn vào kho hàng kiểm tra nhé", "Thông báo");
            LoadDSItemChoTroi();
            LoadMoney();
            thongbao.AddActionClose(() =>
            {
                popupXacNhanMua.Close();
            });
            Spinner.instance.Hide();
        });
        promise.Catch(error =>
        {
            Debug.LogError(error);
            // Request errors show the server's own message through ShowReqExMessage. Any other
            // error gets a generic failure notice.
            if (error is RequestException reqEx)
            {
                PopupManager.instance.ShowReqExMessage(reqEx);
                Spinner.instance.Hide();
            }
            else
            {
                PopupManager.instance.CreateThongBao("Mua thất bại", "Thông báo");
                Spinner.instance.Hide();
            }
        });
    }
    #endregion
}
