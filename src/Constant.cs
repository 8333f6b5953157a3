/*
 * Holds the game's fixed lookup data: class codes with their display names, per-class skill name
 * lists, item type strings, rich-text icon tags and the map crowd color rule. It also holds
 * BagItemBuffAttack, a component that shows support items in a fixed set of pre-placed slots.
 * SetNumberItemSupports feeds it a JSON array, and each enable clears the slots. When a slot is
 * pressed during the player's turn in the READY state, it emits a play-bot event over the shared
 * socket carrying that item's id.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public static class PLAYER_CLASS
{
    public static readonly List<string> ListClass = new List<string>
    {
        "Hỏa tộc",
        "Lôi tộc",
        "Thủy tộc",
    };

    public static readonly List<string> ListNguHanh = new List<string>
    {
        "Ngũ hành: Hỏa",
        "Ngũ hành: Kim",
        "Ngũ hành: Thủy",
    };

    public const string CLASS_HOA = "HOA";
    public const string CLASS_THUY = "THUY";
    public const string CLASS_LOI = "LOI";

    /// <summary>
    /// Any code other than HOA or LOI, including null, falls to index 2, so an unknown class shows
    /// as the water class.
    /// </summary>
    public static string GetClass(string className) => className switch
    {
        CLASS_HOA => ListClass[0],
        CLASS_LOI => ListClass[1],
        _ => ListClass[2]
    };

    /// <summary>
    /// The indexes follow ListNguHanh, not the class names: LOI gives index 1, which is "Ngũ hành:
    /// Kim".
    /// </summary>
    public static string GetNguHanh(string className) => className switch
    {
        CLASS_HOA => ListNguHanh[0],
        CLASS_LOI => ListNguHanh[1],
        _ => ListNguHanh[2]
    };
}

public static class SKILL_NAME_CLASS
{
    public static readonly List<string> ListHoa = new List<string>
    {
        "Quả Cầu Lửa",
        "Mưa Thiên Thạch",
        "Lửa Địa Ngục",
    };

    public static readonly List<string> ListLoi = new List<string>
    {
        "Chuoi Set",
        "Khien Set",
        "Sam Set",
    };

    public static readonly List<string> ListThuy = new List<string>
    {
        "Mũi Tên Băng",
        "Cam Lộ Thủy",
        "Băng Phong",
    };

    /// <summary>
    /// Values other than CLASS_HOA and CLASS_LOI give ListThuy. Names must equal
    /// the server's Skill.Name, because SkillManager matches on them.
    /// </summary>
    public static List<string> GetListSkill(string className) => className switch
    {
        PLAYER_CLASS.CLASS_HOA => ListHoa,
        PLAYER_CLASS.CLASS_LOI => ListLoi,
        _ => ListThuy
    };
    /// <summary>
    /// Trả về tên skill dựa vào class và index 
    /// </summary>
    public static string GetNameSkill(string className, int index) => className switch
    {
        PLAYER_CLASS.CLASS_HOA => ListHoa[index],
        PLAYER_CLASS.CLASS_LOI => ListLoi[index],
        _ => ListThuy[index]
    };
    
    /// <summary>
    /// True only for the first LOI skill name, compared exactly, so changing ListLoi[0] changes
    /// this test.
    /// </summary>
    public static bool IsSkillChuoiSet(string skillName)
    {
        return skillName == ListLoi[0];
    }
}


public static class ITEM_TYPE
{
    /// <summary>
    /// The stored string is TRANG_PHUC, not the constant's name, so comparisons should use the
    /// constant rather than a literal.
    /// </summary>
    public const string THOI_TRANG_QUAN_AO = "TRANG_PHUC";
    public const string THOI_TRANG_MU = "THOI_TRANG_MU";

    public const string TRANG_BI_VU_KHI_KIEM = "TRANG_BI_VU_KHI_KIEM";
    public const string TRANG_BI_VU_KHI_CUNG = "TRANG_BI_VU_KHI_CUNG";
    public const string TRANG_BI_VU_KHI_TRUONG = "TRANG_BI_VU_KHI_TRUONG";

    public const string THOI_TRANG_PET = "THOI_TRANG_PET";
    public const string THOI_TRANG_AO_CHOANG = "THOI_TRANG_AO_CHOANG";
    public const string THOI_TRANG_NHAN = "THOI_TRANG_NHAN";
    public const string THOI_TRANG_TOC = "THOI_TRANG_TOC";
    public const string THOI_TRANG_MAT = "THOI_TRANG_MAT";
    public const string ITEM_SUPPORT = "SUPPORT";
    public const string SUPPORT_INVENTORY = "SUPPORT_INVENTORY";
    public const string PIECE = "PIECE";
    public const string TRUNK = "TRUNK";
    public const string EVENT = "EVENT";

    /// <summary>
    /// The three weapon types together, so one lookup can test whether an item type is any weapon.
    /// </summary>
    public static readonly string[] TRANG_BI_VU_KHIS =
    {
        ITEM_TYPE.TRANG_BI_VU_KHI_CUNG, ITEM_TYPE.TRANG_BI_VU_KHI_KIEM, ITEM_TYPE.TRANG_BI_VU_KHI_TRUONG
    };
}


public class ICON_STRING
{
    public const string Strength = "<sprite name=Icon_Strength>";
    public const string Agility = "<sprite name=Icon_Agility>";
    public const string Intelligence = "<sprite name=Icon_Intelligen>";
}

public class MapWorldSpaceSetting
{
    public const int SoLuongNguoiToiDaMap = 20;

    /// <summary>
    /// Counts 0 to 8 give green, 9 to 15 yellow and 16 or more red; for example, 12 players gives
    /// yellow. The cap of 20 above is not consulted here.
    /// </summary>
    public static Color GetColorKhu(int songuoiinmap)
    {
        if (songuoiinmap <=8) return Color.green;
        else if (songuoiinmap <= 15) return Color.yellow;
        return Color.red;
    }
}

public class BagItemBuffAttack : MonoBehaviour
{
    [SerializeField] private GameObject itemIntall;
    [SerializeField] private Transform tfContent;
    [SerializeField] private BoardGame boardGame;
    [SerializeField] private List<ItemBuffAttack> listItemBuffAttack;

    /// <summary>
    /// An id already in khos only updates the count in its slot. A new id takes the first hidden
    /// slot in listItemBuffAttack, and if every slot is visible the item is not shown. One specific
    /// id is always skipped.
    /// </summary>
    public void AddItem(string id, string avatar, int soluong)
    {
        if (id == "0ff94b5d-3f0b-afb4-1e40-f6fd74c23d7f") return;
        if (khos.ContainsKey(id))
        {
            khos[id].SetNumber(soluong);
            return;
        }

        foreach (var item in listItemBuffAttack)
        {
            if (!item.gameObject.activeSelf)
            {
                // The callback captures this id, so a later press sends the id the slot was filled
                // with.
                item.SetInfo(avatar, soluong, () => { PostEmitItemBuff(id); });

                item.Show();
                khos.Add(id, item);
                break;
            }
        }
    }

    /// <summary>
    /// Hides every slot and empties khos on each enable, so items from an earlier showing never
    /// linger and AddItem refills slots from the start.
    /// </summary>
    private void OnEnable()
    {
        foreach (var item in listItemBuffAttack)
        {
            item.Hide();
        }
        khos.Clear();
    }

    public void SetNumberItemSupports(JSONNode itemSupports)
    {
        // Each array element must carry itemId, avatar and remaningQuantity fields, spelled
        // exactly as here.
        foreach (KeyValuePair<string, JSONNode> item in itemSupports.AsArray)
        {
            AddItem((string)item.Value["itemId"], (string)item.Value["avatar"], (int)item.Value["remaningQuantity"]);
        }
    }

    /// <summary>
    /// The sound plays on every press. The play is sent only on your turn while statusTurn is
    /// READY (the opening, "khai cuộc"); otherwise nothing is sent.
    /// </summary>
    private void PostEmitItemBuff(string id)
    {
        AudioManager.instance.Play("Useitem");
        if (boardGame.IsYourTurn && boardGame.statusTurn == BOARD_STATUS.READY)
        {
            SocketManager.socket.EmitStringAsJSON("play-bot",
                new JSONObject()
                {
                    ["itemSupport"] = new JSONObject()
                    {
                        ["itemSupportId"] = id,
                    }
                }.ToString());
        }
    }

    /// <summary>
    /// Maps an item id to the slot showing it; it is cleared only in OnEnable, when all slots are
    /// hidden together.
    /// </summary>
    private Dictionary<string, ItemBuffAttack> khos = new();
}
