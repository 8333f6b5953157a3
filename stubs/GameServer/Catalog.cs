// Part of the game server's stand-in: the fixed game data (items, skills, class levels, chests),
// kept in code; the server's classes name their fields as the client's JSON keys.
using System.Text.Json.Serialization;

namespace GameServer;

/// <summary>An item of the catalogue; serialized as the client's ItemModel.</summary>
public sealed class ItemDef
{
    public string item_id;
    public string item_name;
    public string type;
    [JsonIgnore] public bool IsDefault;
    [JsonIgnore] public List<LevelItemInfo> Levels = new();

    public LevelItemInfo Level(int number) => Levels.FirstOrDefault(l => l.level_number == number) ?? Levels[^1];
}

public sealed class LevelItemInfo
{
    public int level_number;
    public string avatar;
    public string rate;
    public string description;
    public int require_strength;
    public int require_agility;
    public int require_intelligence;
    public int limit_quantity_inventory_box = 1;
    /// <summary>What the forge takes to raise this level to the next: material item id to quantity.</summary>
    [JsonIgnore] public Dictionary<string, int> Materials = new();
}

/// <summary>An inventory box: the client's ItemInfoModel.</summary>
public sealed class Box
{
    public string box_id = Api.NewId();
    public string item_id;
    public int level_number = 1;
    public int quantity = 1;
    public bool in_use;
    public ItemDef item;
    public LevelItemInfo level_item_info => item.Level(level_number);

    public Box(ItemDef def)
    {
        item = def;
        item_id = def.item_id;
    }
}

public sealed class SkillDef
{
    public string skill_id;
    public string name;
    [JsonPropertyName("class")] public string Class;
    public bool active = true;
    public List<SkillLevel> skill_level_info = new();
}

public sealed class SkillLevel
{
    public int level;
    public string avatar;
    public string description;
    public SkillStat stat;
}

public sealed class SkillStat
{
    public int mana_usage;
    public int damage;
}

/// <summary>The client's LevelClassInfo (level, max_experience) and the class's values at that level.</summary>
public sealed class LevelClassInfo
{
    [JsonPropertyName("class")] public string Class;
    public int level;
    public long max_experience;
    public int hp;
    public int mp;
    public int damage;
    public int armor;
}

public sealed class TrunkDef
{
    public string trunk_id;
    public string name;
    public string avatar;
}

public static class Catalog
{
    public static readonly string[] Classes = { "HOA", "LOI", "THUY" };

    public static readonly List<ItemDef> Items = new()
    {
        Item("48750", "Tóc Lãng Tử", "THOI_TRANG_TOC", isDefault: true),
        Item("48760", "Tóc Búi", "THOI_TRANG_TOC", isDefault: true),
        Item("48770", "Tóc Dài", "THOI_TRANG_TOC", isDefault: true),
        Item("1060091-1040103-1082010-1072133", "Áo Vải", "TRANG_PHUC", isDefault: true),
        Item("50004", "Mắt Thường", "THOI_TRANG_MAT", isDefault: true),
        Item("1300000", "Kiếm Gỗ", "TRANG_BI_VU_KHI_KIEM", isDefault: true, strength: 1),
        Item("1452000", "Cung Gỗ", "TRANG_BI_VU_KHI_CUNG", isDefault: true, agility: 1),
        Item("1382000", "Trượng Gỗ", "TRANG_BI_VU_KHI_TRUONG", isDefault: true, intelligence: 1),
        Item("mu-rom", "Mũ Rơm", "THOI_TRANG_MU"),
        Item("kiem-sat", "Kiếm Sắt", "TRANG_BI_VU_KHI_KIEM", strength: 3),
        Item(Stone, "Đá Cường Hóa", "PIECE", rate: "RATE"),
        Item("tui-vang", "Túi Vàng", "SUPPORT_INVENTORY"),
        Item("support-hp", "Bình Máu", "SUPPORT"),
        Item("support-mp", "Bình Năng Lượng", "SUPPORT"),
        Item("banh-chung", "Bánh Chưng", "EVENT"),
    };

    /// <summary>The forge's material: level n of a worn kind of item becomes n+1 for 2n stones.</summary>
    public const string Stone = "da-cuong-hoa";

    public static readonly List<SkillDef> Skills = new()
    {
        Skill("HOA", 0, "Quả Cầu Lửa", "Ném một quả cầu lửa gây sát thương lên đối thủ.", 30, 120),
        Skill("HOA", 1, "Mưa Thiên Thạch", "Gọi mưa thiên thạch thiêu đốt một vùng bàn cờ.", 50, 200),
        Skill("HOA", 2, "Lửa Địa Ngục", "Lửa địa ngục thiêu rụi đối thủ.", 80, 320),
        Skill("LOI", 0, "Chuoi Set", "Chuỗi sét lan qua nhiều ô trên bàn cờ.", 30, 110),
        Skill("LOI", 1, "Khien Set", "Tạo khiên sét che chắn bản thân.", 50, 0),
        Skill("LOI", 2, "Sam Set", "Sấm sét giáng xuống gây sát thương lớn.", 80, 330),
        Skill("THUY", 0, "Mũi Tên Băng", "Bắn mũi tên băng làm chậm đối thủ.", 30, 100),
        Skill("THUY", 1, "Cam Lộ Thủy", "Hồi phục máu bằng nước cam lộ.", 50, 0),
        Skill("THUY", 2, "Băng Phong", "Đóng băng đối thủ một lượt.", 80, 250),
    };

    public static readonly List<TrunkDef> Trunks = new()
    {
        new TrunkDef { trunk_id = "trunk-dong", name = "Rương Đồng", avatar = "ruong_dong" },
        new TrunkDef { trunk_id = "trunk-bac", name = "Rương Bạc", avatar = "ruong_bac" },
        new TrunkDef { trunk_id = "trunk-vang", name = "Rương Vàng", avatar = "ruong_vang" },
    };

    public static ItemDef FindItem(string id) => Items.FirstOrDefault(i => i.item_id == id);

    public static TrunkDef FindTrunk(string id) => Trunks.FirstOrDefault(t => t.trunk_id == id);

    /// <summary>Level `level` of a class: experience to fill it grows by 100 a level, values by 10%.</summary>
    public static LevelClassInfo ClassLevel(string cls, int level)
    {
        var (hp, mp, damage, armor) = cls switch
        {
            "HOA" => (1000, 100, 60, 20),
            "LOI" => (1100, 100, 55, 25),
            _ => (1200, 120, 50, 25),
        };
        var grow = 1 + (level - 1) / 10.0;
        return new LevelClassInfo
        {
            Class = cls,
            level = level,
            max_experience = 100L * level,
            hp = (int)(hp * grow),
            mp = (int)(mp * grow),
            damage = (int)(damage * grow),
            armor = (int)(armor * grow),
        };
    }

    /// <summary>An item; the worn kinds (TRANG_*, THOI_TRANG_*) have three levels, rated higher each level.</summary>
    private static ItemDef Item(string id, string name, string type, bool isDefault = false, string rate = "COMMON",
        int strength = 0, int agility = 0, int intelligence = 0)
    {
        var levels = type.StartsWith("TRANG_") || type.StartsWith("THOI_TRANG_") ? 3 : 1;
        var def = new ItemDef { item_id = id, item_name = name, type = type, IsDefault = isDefault };
        for (var n = 1; n <= levels; n++)
        {
            def.Levels.Add(new LevelItemInfo
            {
                level_number = n,
                avatar = id,
                rate = n == 1 ? rate : n == 2 ? "RATE" : "EPIC",
                description = name,
                require_strength = strength * n,
                require_agility = agility * n,
                require_intelligence = intelligence * n,
                limit_quantity_inventory_box = levels == 1 ? 99 : 1,
                Materials = n < levels ? new() { [Stone] = 2 * n } : new(),
            });
        }
        return def;
    }

    private static SkillDef Skill(string cls, int slot, string name, string description, int mana, int damage) => new()
    {
        skill_id = $"skill-{cls.ToLowerInvariant()}-{slot}",
        name = name,
        Class = cls,
        skill_level_info =
        {
            new SkillLevel
            {
                level = 1,
                avatar = $"skill_{cls.ToLowerInvariant()}_{slot}",
                description = description,
                stat = new SkillStat { mana_usage = mana, damage = damage },
            },
        },
    };
}
