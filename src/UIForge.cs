using Common;
using Common.dto;
using Proyecto26;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Forge popup for one item level: SetInfo records the item's ID, level and description and shows
/// its name and icon. GetDetailItem then fetches the recipe and fills the scroll list with one
/// pooled ItemForge cell per required material. ClickForge posts the same ID and level to merge the
/// item. ClickShowDescription opens a notice using the stored description. The spinner is shown
/// before each request and hidden in both the success and error callbacks.
/// </summary>
public class UIForge : PopupBasic
{
    [SerializeField] Image avatar;
    [SerializeField] TextMeshProUGUI txtName;
    [SerializeField] ScrollRect scrollListNguyenLieu;
    [SerializeField] GameObject objItemInstalll;
    /// <summary>
    /// Description kept for ClickShowDescription; ID and lv are the key sent by both GetDetailItem
    /// and ClickForge, so ClickForge acts on whatever item SetInfo received last.
    /// </summary>
    string infoItem = "";
    string ID = "";
    int lv = -1;
    /// <summary>
    /// Earlier material cells are hidden before the new list loads; the spinner shown here is
    /// hidden once GetDetailItem's request ends.
    /// </summary>
    internal void SetInfo(ItemInfoModel item)
    {
        ID = item.Item_id;
        lv = item.Level_number;
        infoItem = item.LevelItemInfo.Description;
        // Cells are only deactivated, not destroyed, so the pool can hand them out again when
        // GetDetailItem builds the new list.
        foreach (Transform child in scrollListNguyenLieu.content)
        {
            child.gameObject.SetActive(false);
        }
        // First line is the item name at size 48; the second is the rate word, prefixed with the
        // colour markup for that rate.
        txtName.text = "<size=48>" + item.Item.Item_name + "</size><br>" + SpriteManager.GetStringColor(item.LevelItemInfo.Rate) +  item.LevelItemInfo.Rate.ToVietHoaChuCaiDau();
        avatar.sprite = SpriteManager.instance.GetSprite(item.LevelItemInfo.Avatar, "");
        Spinner.instance.Show();
        GetDetailItem();
    }

    void GetDetailItem()
    {
        // Request body has the shape {"item":{"itemId":ID,"level":lv}}.
        var json = new JSONObject
        {
            ["item"] = new JSONObject
            {
                ["itemId"] = ID,
                ["level"] = lv,
            }
        };
        RestClient.Post(new CustomRequestHelper("/inventory/getDetailItem")
        {
            BodyString = json.ToString(),
            EnableAuthorizationHeader = true
        }).Then(response =>
        {
            Spinner.instance.Hide();
            Debug.Log(response.Text);
            // The response is parsed as a full ItemInfoModel, but only
            // LevelItemInfo.Require_material is used; an empty list leaves the scroll area empty.
            var data = JsonUtility.FromJson<ItemInfoModel>(response.Text);
            var list = data.LevelItemInfo.Require_material;
            foreach (var item in list)
            {
                PoolManager.instance.CreateObj("ItemForge", objItemInstalll, scrollListNguyenLieu.content).GetComponent<ItemForge>().SetInfo(item);
            }
        }).Catch(err =>
        {
            Spinner.instance.Hide();
            // Only RequestException errors show a message; any other error just hides the spinner.
            if (err is RequestException requestException)
                PopupManager.instance.ShowReqExMessage(requestException);
        });
    }

    public void ClickForge()
    {
        var json = new JSONObject
        {
            ["item"] = new JSONObject
            {
                ["itemId"] = ID,
                ["level"] = lv,
            }
        };
        Spinner.instance.Show();
        RestClient.Post(new CustomRequestHelper("/inventory/mergeItem")
        {
            BodyString = json.ToString(),
            EnableAuthorizationHeader = true
        }).Then(response =>
        {
            // On success the response is only logged and no other UI changes here.
            Debug.Log(response.Text);
            Spinner.instance.Hide();
            Debug.Log("tạo animation ơ đây");
        }).Catch(err =>
        {
            Spinner.instance.Hide();
            if (err is RequestException requestException)
                PopupManager.instance.ShowReqExMessage(requestException);
        });
    }

    public void ClickShowDescription()
    {
        PopupManager.instance.CreateThongBao(infoItem, txtName.text);
    }

}
