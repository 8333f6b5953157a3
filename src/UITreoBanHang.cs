/*
 * Runs the selling screen, which shows tradeable inventory on one side and the player's consigned
 * listings on the other. Enabling it loads both lists and the money label. Clicking an inventory
 * item opens the confirmation popup in sell mode, and clicking a listing opens the same popup in
 * cancel mode. Confirming posts a register or a restore request, and on success both lists reload.
 * Each popup is kept in its own field so that its handler can read the inputs and close it.
 */
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UITreoBanHang : PopupBasic
{
    public bool IsOpen
    {
        get { return gameObject.activeSelf; }
    }
    #region UI Treo Bán Hàng
    [SerializeField] private TextMeshProUGUI txtMoney;
    [SerializeField] private UIDSKhoItem KhoItem;
    [SerializeField] private UIDSKyGui KyGui;
    [SerializeField] private Transform tfMenu;
    public static UITreoBanHang instance;
    #endregion

    #region Popup enum
    UIXacNhanBanHoan popupXacNhanBan;
    UIXacNhanBanHoan popupXacNhanHuy;
    #endregion
    #region Unity Method
    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// The two lists and the money are loaded independently, so whichever request finishes first
    /// fills its part first.
    /// </summary>
    protected void OnEnable()
    {
        LoadKho();
        LoadDSItemKyGui();
        LoadMoney();
    }

    private void LoadKho()
    {
        _ = KhoItem.GetItems().ContinueWith(items =>
        {
            // The entries are placed before the click action is attached, because the action is
            // added only to entries that already exist.
            KhoItem.LoadKhoItem();
            KhoItem.SetActionOnClickItem(OnKhoItemClick);
        });
    }
    private void LoadDSItemKyGui()
    {
        _ = KyGui.GetItemBan().ContinueWith(_ =>
        {
            KyGui.LoadItemBan();
            // The slots are filled before the clicks are wired, because only filled slots receive
            // a handler.
            KyGui.SetActionOnClickItem(OnKyGuiItemClick);
        });
    }
    private void LoadMoney()
    {
        // The cached money value is shown as it is, without a refresh request first.
        txtMoney.text = CharacterManager.money.ToString("N0");
    }

    #endregion
    private void OnKyGuiItemClick(SellingItemInfoModel item)
    {

        Debug.Log("KyGuiItemClick:" + item.Item.Item_name);
        // The same popup prefab is used for both flows; the SetInfo overload passed a
        // SellingItemInfoModel switches it to cancel mode.
        popupXacNhanHuy = (UIXacNhanBanHoan)PopupManager.instance.CreateObj("UIXacNhanBanHoan", "Prefabs/UI/ChoTroi/");
        popupXacNhanHuy.SetInfo(item);
        popupXacNhanHuy.SetOnClickConfirm(OnClickXacNhanHuy);

    }
    private void OnKhoItemClick(ItemInfoModel item)
    {
        Debug.Log("KhoItemClick:" + item.Item.Item_name);
        // Passing an inventory item selects the sell mode of the popup.
        popupXacNhanBan = (UIXacNhanBanHoan)PopupManager.instance.CreateObj("UIXacNhanBanHoan", "Prefabs/UI/ChoTroi/");
        popupXacNhanBan.SetInfo(item);
        popupXacNhanBan.SetOnClickConfirm(OnClickXacNhanBan);
    }

    private void UnClickMenu()
    {

    }

    void OnClickXacNhanBan(ItemInfoModel item)
    {
        // Both fields must parse as whole numbers. For example, quantity "5" and price "1000" send
        // quantity 5 and price 1000, while "abc" or an empty field shows the input warning and
        // sends nothing.
        if (int.TryParse(popupXacNhanBan.inputSoLuong.text, out int soLuong) && int.TryParse(popupXacNhanBan.inputGia.text, out int price))
        {
            // The request names the inventory box the items come from, along with the price and
            // the quantity.
            JSONObject jsonObject = new()
            {
                ["boxId"] = item.BoxId,
                ["price"] = price,
                ["quantity"] = soLuong
            };
            CustomRequestHelper request = new("/market/registerSellItem")
            {
                EnableAuthorizationHeader = true,
                BodyString = jsonObject.ToString()
            };
            var promise = RestClient.Post(request).Then(response =>
            {
                // Closing the success notice also closes the sell popup, which stays open until
                // then.
                PopupManager.instance.CreateThongBao("Đăng bán thành công", "Thông báo").AddActionClose(()=> {
                    popupXacNhanBan.Close();
                });
                // Both lists are reloaded because the items move from the inventory to the
                // listings.
                LoadKho();
                LoadDSItemKyGui();
            });
            promise.Catch(error => {
                Debug.LogError(error);
                if (error is RequestException reqEx)
                {
                    PopupManager.instance.ShowReqExMessage(reqEx);
                }
                else
                {
                    PopupManager.instance.CreateThongBao("Đăng bán thất bại", "Thông báo");
                }
            });
        }
        else
        {
            PopupManager.instance.CreateThongBao("Vui lòng nhập đúng số lượng và giá", "Thông báo");
        }

    }
    void OnClickXacNhanHuy(SellingItemInfoModel item)
    {
        // The listing id is sent under a snake_case key here, while the purchase request uses
        // camelCase.
        JSONObject jsonObject = new()
        {
            ["selling_item_id"] = item.SellingItemId
        };
        CustomRequestHelper request = new("/market/restoreSellItem")
        {
            EnableAuthorizationHeader = true,
            BodyString = jsonObject.ToString()
        };
        var promise = RestClient.Post(request).Then(response =>
        {
            PopupManager.instance.CreateThongBao("Huỷ bán thành công", "Thông báo").AddActionClose(() =>
            {
                popupXacNhanHuy.Close();
            });
            // After a cancel the items return to the inventory, so both lists are reloaded.
            LoadKho();
            LoadDSItemKyGui();
        });
        promise.Catch(error =>
        {
            Debug.LogError(error);
            if (error is RequestException reqEx)
            {
                PopupManager.instance.ShowReqExMessage(reqEx);
            }
            else
            {
                PopupManager.instance.CreateThongBao("Huỷ thất bại","Thông báo");
            }
        });
    }
    #region Handle UI Event
    public void OpenShop()
    {
        UIShop popup = (UIShop)PopupManager.instance.CreateObj("UIShop", "Prefabs/UI/Shop/");
        // After the shop closes, the inventory and the money are refreshed because buying can
        // change both.
        popup.SetCallBackActionOnDisable(() =>
        {
            LoadKho();
            LoadMoney();
        });
    }


    #endregion

    protected void OnDisable()
    {
    }
}
