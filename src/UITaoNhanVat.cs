/*
 * Character creation screen where the player cycles class, hair and weapon on an avatar preview
 * and submits a new character. Awake loads the default items, grouped by type into name-to-id
 * maps, and the level-1 active skills in parallel, and draws the preview and class info once both
 * succeed. The Click methods step wrapping indexes and redraw, and SetAvatarPlayer records the
 * names that ClickCreate later turns into ids. Closing opens the character selection popup.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using TMPro;
using Common;
using System.Linq;
using Proyecto26;
using SimpleJSON;
using UnityEngine.Events;

public class UITaoNhanVat : PopupBasic
{
    [Header("Avatar")]
    [SerializeField] UIAvatarPlayer avatarPlayer;
    [SerializeField] TextMeshProUGUI txtClass, txtToc, txtInfo, txtNguHanh, txtTrangBi;
    [Header("Skill")]
    [SerializeField] List<ButtonSkillInTaoNhanVat> btnSkills;

    /// <summary>
    /// Class values sent to the server. IndexClass picks the entry used by ClickCreate and for
    /// skill names in SetInfo.
    /// </summary>
    readonly List<string> ListApiClass = new List<string>
    {
        PLAYER_CLASS.CLASS_HOA, PLAYER_CLASS.CLASS_LOI, PLAYER_CLASS.CLASS_THUY
    };
    /// <summary>
    /// SetInfo shows the entry at IndexClass.
    /// </summary>
    readonly List<string> ListInfo = new List<string>
    {
        "MỘT HÀO KIỆT MANG TRONG NGƯỜI SỨC MẠNH HỦY DIỆT CỦA LỬA.",
        "ĐẠI ĐỆ TỬ CỦA LÔI THẦN, CÓ KHẢ NĂNG ĐIỀU KIỂN SẤM SÉT ĐỂ TẤN CÔNG KẺ THÙ HOẶC BẢO VỆ BẢN THÂN.",
        "MANG TRONG NGƯỜI DÒNG MÁU CỦA THỦY THẦN, CÓ THỂ TỰ HỒI PHỤC TỔN THƯƠNG VÀ ĐÓNG BĂNG KẺ THÙ.",
        "ĐỆ TỬ CỦA HỎA PHỤNG TIÊN, SỞ HỮU SỨC MẠNH HỦY DIỆT CỦA LỬA.",
        "NỮ HÀO KIỆT XUẤT CHÚNG, CÓ QUYỀN NĂNG GỌI SẤM SÉT ĐỂ TẤN CÔNG KẺ THÙ HOẶC BẢO VỆ BẢN THÂN.",
        "HẬU DUỆ CỦA BẮC HẢI LONG VƯƠNG, CÓ THỂ TỰ HỒI PHỤC TỔN THƯƠNG VÀ ĐÓNG BĂNG KẺ THÙ."
    };
    /// <summary>
    /// Maps item name to item id and is filled in GetDefaultItems. Dictionary.Add throws if two
    /// default items of one kind share a name.
    /// </summary>
    readonly Dictionary<string, string> ListToc = new Dictionary<string, string>();
    readonly Dictionary<string, string> ListTrangBi = new Dictionary<string, string>();
    readonly Dictionary<string, string> ListMat = new Dictionary<string, string>();
    readonly Dictionary<string, string> ListTrangPhuc = new Dictionary<string, string>();
    /// <summary>
    /// Null until GetSkill succeeds, and SetInfo skips the skill buttons while it is null.
    /// </summary>
    private JSONNode ListInfoSkill;
    private int IndexClass, IndexToc, IndexTrangBi;
    /// <summary>
    /// Names shown for the current choice. ClickCreate looks their ids up in the maps.
    /// </summary>
    string tocSelected, trangBiSelected, matSelected, trangPhucSelected;
    protected override void Start()
    {
        base.Start();
        // Hidden in Awake's continuation after both startup requests succeed.
        Spinner.instance.Show();
    }
    void OnEnable()
    {
        avatarPlayer.SetDefault();
        avatarPlayer.SetName("");
    }
    void Awake()
    {
        // The continuation runs only when both requests succeed, since the avatar and skill
        // buttons need the item maps and the skill list.
        UniTask.WhenAll(GetDefaultItems(), GetSkill()).ContinueWith(() =>
        {
            Spinner.instance.Hide();
            SetAvatarPlayer();
            SetInfo();
        }).Forget();
    }

    #region  API
    /// <summary>
    /// Requests /skill with level=1 and active=true and keeps the parsed array. A failure faults
    /// the task, so Awake's continuation does not run.
    /// </summary>
    private UniTask GetSkill()
    {
        UniTaskCompletionSource tcs = new UniTaskCompletionSource();
        var param = new Dictionary<string, string>();
        param.Add("level", "1");
        param.Add("active", "true");
        var helper = new CustomRequestHelper("/skill")
        {
            EnableAuthorizationHeader = true,
            Params = param,
        };
        RestClient.Get(helper)
        .Then(response =>
        {
            ListInfoSkill = JSON.Parse(response.Text);
            tcs.TrySetResult();
        })
        .Catch(err =>
        {
            Debug.Log(err);
            tcs.TrySetException(err);
        });
        return tcs.Task;
    }
    /// <summary>
    /// Fetches the default items and files each one by type: hair, then any type in
    /// TRANG_BI_VU_KHIS as weapon, then eyes, then clothing. Items of other types are dropped.
    /// </summary>
    private UniTask GetDefaultItems()
    {
        UniTaskCompletionSource tcs = new UniTaskCompletionSource();
        var helper = new CustomRequestHelper("/item/default")
        {
            EnableAuthorizationHeader = true,
        };
        RestClient.Get<GetDefaultItems>(helper)
            .Then(response =>
            {
                foreach (var item in response.DefaultItem)
                {
                    if (item.Type == ITEM_TYPE.THOI_TRANG_TOC)
                    {
                        ListToc.Add(item.Item_name, item.Item_id);
                    }
                    else if (ITEM_TYPE.TRANG_BI_VU_KHIS.Contains(item.Type))
                    {
                        ListTrangBi.Add(item.Item_name, item.Item_id);
                    }
                    else if (item.Type == ITEM_TYPE.THOI_TRANG_MAT)
                    {
                        ListMat.Add(item.Item_name, item.Item_id);
                    }
                    else if (item.Type == ITEM_TYPE.THOI_TRANG_QUAN_AO)
                    {
                        ListTrangPhuc.Add(item.Item_name, item.Item_id);
                    }
                }
                tcs.TrySetResult();
            })
            .Catch(err =>
            {
                Debug.Log(err.ToString());
                tcs.TrySetException(err);
            });
        return tcs.Task;
    }
    #endregion

    #region Event_On_Button
    public void ClickClass()
    {
        IndexClass++;
        // Wraps around: with three classes, index 2 steps to 3 and resets to 0.
        if (IndexClass >= PLAYER_CLASS.ListClass.Count) IndexClass = 0;
        txtClass.text = PLAYER_CLASS.ListClass[IndexClass];
        txtNguHanh.text = PLAYER_CLASS.ListNguHanh[IndexClass];
        SetAvatarPlayer();
        SetInfo();
    }
    public void ClickToc()
    {
        IndexToc++;
        if (IndexToc >= ListToc.Count) IndexToc = 0;
        SetAvatarPlayer();
    }
    public void ClickTrangBi()
    {
        IndexTrangBi++;
        if (IndexTrangBi >= ListTrangBi.Count) IndexTrangBi = 0;
        string trangbiName = ListTrangBi.Keys.ToList()[IndexTrangBi];
        trangBiSelected = trangbiName;
        txtTrangBi.text = trangbiName;
        SetAvatarPlayer();
    }
    #endregion

    #region Extension
    /// <summary>
    /// Shows the class description. Then, for each skill button, finds the skill whose name matches
    /// the class's name for that slot and sets the button's icon from the first entry of
    /// skill_level_info. It also gives the button two actions: one opens a notice with that entry's
    /// description titled with the skill name, and the other creates an empty notice and hides it.
    /// </summary>
    private void SetInfo()
    {
        txtInfo.text = ListInfo[IndexClass];
        if (ListInfoSkill == null)
        {
            return;
        }
        Spinner.instance.Hide();
        for (int i = 0; i < btnSkills.Count; i++)
        {
            var index = i;
            var nameSkill = SKILL_NAME_CLASS.GetNameSkill(ListApiClass[IndexClass], index);
            for (int j = 0; j < ListInfoSkill.Count; j++)
            {
                var item = ListInfoSkill[j];
                if (item["name"] == nameSkill)
                {
                    btnSkills[index].image.sprite = SpriteManager.instance.GetSkill(item["skill_level_info"].AsArray[0]["avatar"]);
                    btnSkills[index].AddAction(() =>
                    {
                        PopupManager.instance.CreateThongBao(item["skill_level_info"].AsArray[0]["description"], item["name"]);
                    }, () =>
                    {
                        PopupManager.instance.CreateThongBao("", "Thông báo").SetActive(false);
                    });
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// Reads the names at IndexToc and IndexTrangBi, records them as selected, shows them, and puts
    /// their ids on the avatar. Both maps must be loaded first.
    /// </summary>
    private void SetAvatarPlayer()
    {
        string tocName = ListToc.Keys.ToList()[IndexToc];
        tocSelected = tocName;
        txtToc.text = tocName;
        avatarPlayer.SetToc(ListToc[tocName]);

        string trangbiName = ListTrangBi.Keys.ToList()[IndexTrangBi];
        trangBiSelected = trangbiName;
        txtTrangBi.text = trangbiName;
        avatarPlayer.SetVuKhi(ListTrangBi[trangbiName]);
    }
    #endregion

    /// <summary>
    /// Sends the class and four item values in this order: hair id, two fixed values, weapon id.
    /// The spinner stays up until the request ends.
    /// </summary>
    public void ClickCreate()
    {
        Spinner.instance.Show();
        var items = new JSONArray();
        items.Add(ListToc[tocSelected]);
        items.Add("1060091-1040103-1082010-1072133");
        items.Add("50004");
        items.Add(ListTrangBi[trangBiSelected]);

        var body = new JSONObject();
        body["class"] = ListApiClass[IndexClass];
        body["items"] = items;

        var requestHelper = new CustomRequestHelper("/character")
        {
            EnableAuthorizationHeader = true,
            BodyString = body.ToString()
        };
        RestClient.Post(requestHelper)
        .Then(response =>
        {
            Debug.Log(JSON.Parse(response.Text));
            Spinner.instance.Hide();
            // Close opens the selection popup, so the new character can be picked there.
            Close();
        }).Catch(err =>
        {
            Debug.Log(err.ToString());
            Spinner.instance.Hide();
            // Request errors show their own message, and any other error shows a generic failure
            // notice.
            if (err is RequestException re)
            {
                PopupManager.instance.ShowReqExMessage(re);
            }
            else
            {
                PopupManager.instance.CreateThongBao("Tạo nhân vật thất bại", "Thông báo");
            }
        });
    }


    public override void Close()
    {
        base.Close();

        PopupManager.instance.CreateObj("UIChonNhanVat", "UI/NhanVat/");
    }
}
