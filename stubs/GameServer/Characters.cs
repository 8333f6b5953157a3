// Part of the game server's stand-in: characters, their worn items and skills, the default items,
// the skill list and the signed-in user's info (/character, /item/default, /skill).
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer;

/// <summary>
/// A character, serialized as the client's CharacterModel; partial so that each family of
/// endpoints keeps its own per-character state beside its code.
/// </summary>
public sealed partial class Character
{
    public string character_id = Api.NewId();
    public string user_id;
    [JsonPropertyName("class")] public string Class;
    public bool active = true;
    public int level = 1;
    public long experience;
    public int gold = 1000;
    public int diamond = 50;
    public int max_mp => level_class_info.mp;
    public int mp;
    public int max_hp => level_class_info.hp;
    public int hp;
    public int index_story;
    public string current_position = "HOA_LU";
    public int resurrection_times = State.MaxHearts;
    public string time_resurrection;
    public int limit_market_sell_item = 3;
    public string created_at = Api.Now();
    public string updated_at = Api.Now();
    public string sex = "male";
    public LevelClassInfo level_class_info => Catalog.ClassLevel(Class, level);
    /// <summary>The worn items.</summary>
    public List<Box> items => Inventory.Where(b => b.in_use).ToList();
    public int armor => level_class_info.armor;
    public int damage => level_class_info.damage;
    public int agility = 5;
    public int strength = 5;
    public int intelligence = 5;
    public int remaining_stat_points = 5;

    /// <summary>Every box the character owns, worn or not.</summary>
    [JsonIgnore] public List<Box> Inventory = new();
    /// <summary>Skill id to its level.</summary>
    [JsonIgnore] public Dictionary<string, int> SkillLevels = new();
}

public static class CharacterApi
{
    public static void Map(WebApplication app)
    {
        app.Get("/character", r => new { characters = r.State.CharactersOf(r.Account.user_id).ToList() });

        app.Post("/character", r =>
        {
            var account = r.Account;
            var cls = r.Text("class", "hệ nhân vật");
            if (!Catalog.Classes.Contains(cls))
            {
                throw Api.Fail(400, "Hệ nhân vật không hợp lệ");
            }
            if (r.State.CharactersOf(account.user_id).Count() >= State.MaxCharacters)
            {
                throw Api.Fail(400, $"Mỗi tài khoản chỉ có tối đa {State.MaxCharacters} nhân vật");
            }
            var chosen = new List<ItemDef>();
            foreach (var node in r.Body["items"] as JsonArray ?? throw Api.Fail(400, "Thiếu trang bị"))
            {
                var def = Catalog.FindItem(node?.ToString());
                if (def == null || !def.IsDefault)
                {
                    throw Api.Fail(400, $"Vật phẩm không hợp lệ: {node}");
                }
                if (chosen.Any(c => c.type == def.type))
                {
                    throw Api.Fail(400, "Mỗi loại trang bị chỉ được chọn một");
                }
                chosen.Add(def);
            }
            var character = new Character { user_id = account.user_id, Class = cls };
            character.hp = character.max_hp;
            character.mp = character.max_mp;
            character.Inventory.AddRange(chosen.Select(def => new Box(def) { in_use = true }));
            foreach (var skill in Catalog.Skills.Where(s => s.Class == cls))
            {
                character.SkillLevels[skill.skill_id] = 1;
            }
            r.State.Characters[character.character_id] = character;
            return new Answer(201, character);
        });

        app.Get("/character/getStats", r => r.Character);

        app.Get("/character/userInfo", r =>
        {
            var account = r.Account;
            return new
            {
                account.user_name,
                account.avatar,
                account.email,
                is_verified = account.verified,
                money = r.Session.CharacterId == null ? 0 : r.Character.gold,
            };
        });

        app.Get("/item/default", r =>
        {
            r.Authorize();
            return new { default_item = Catalog.Items.Where(i => i.IsDefault).ToList() };
        });

        app.Get("/skill", r =>
        {
            r.Authorize();
            var level = r.Query("level");
            var active = r.Query("active");
            return Catalog.Skills
                .Where(s => active == null || s.active == (active == "true"))
                .Select(s => new
                {
                    s.skill_id,
                    s.name,
                    @class = s.Class,
                    s.active,
                    skill_level_info = s.skill_level_info.Where(l => level == null || l.level.ToString() == level).ToList(),
                })
                .Where(s => s.skill_level_info.Count > 0)
                .ToList();
        });

        app.Get("/skill/character-skill/", r =>
        {
            var character = r.Character;
            return Catalog.Skills
                .Where(s => character.SkillLevels.ContainsKey(s.skill_id))
                .Select(s => new
                {
                    skill = new { s.skill_id, s.name },
                    skill_level_info = s.skill_level_info.First(l => l.level == character.SkillLevels[s.skill_id]),
                })
                .ToList();
        });
    }
}
