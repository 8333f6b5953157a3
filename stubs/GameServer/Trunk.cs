// Part of the game server's stand-in: the character's chests (/trunk/listTrunk, /trunk/openTrunk)
// and what each chest holds.
using System.Text.Json.Serialization;

namespace GameServer;

public sealed partial class Character
{
    /// <summary>Chest id to how many the character holds.</summary>
    [JsonIgnore] public Dictionary<string, int> Trunks = new();
}

/// <summary>The client's SubItem: an item received from a chest or a shop bundle.</summary>
public sealed class SubItem
{
    public ItemDef item;
    public LevelItemInfo item_level_info;
    public int quantity;

    public SubItem(ItemDef def, int quantity, LevelItemInfo level = null)
    {
        item = def;
        item_level_info = level ?? def.Level(1);
        this.quantity = quantity;
    }
}

public static class TrunkApi
{
    /// <summary>What opening each chest gives.</summary>
    public static readonly Dictionary<string, (string Item, int Quantity)[]> Contents = new()
    {
        ["trunk-dong"] = new[] { (Catalog.Stone, 2), ("tui-vang", 1) },
        ["trunk-bac"] = new[] { (Catalog.Stone, 4), ("mu-rom", 1) },
        ["trunk-vang"] = new[] { (Catalog.Stone, 6), ("kiem-sat", 1), ("tui-vang", 2) },
    };

    /// <summary>Puts the chest's items in the inventory and answers them as SubItems.</summary>
    public static List<SubItem> Open(Character c, string trunkId)
    {
        var items = Contents[trunkId].Select(x => new SubItem(Catalog.FindItem(x.Item), x.Quantity)).ToList();
        items.ForEach(x => Rewards.AddItem(c, x.item, x.quantity));
        return items;
    }

    public static void Map(WebApplication app)
    {
        // Answers [list, count] as the client reads it (the chest list is element 0).
        app.Get("/trunk/listTrunk", r =>
        {
            var list = r.Character.Trunks
                .Where(t => t.Value > 0)
                .Select(t => new { trunk = Catalog.FindTrunk(t.Key), quantity = t.Value })
                .ToList();
            return new object[] { list, list.Count };
        });

        // Answers [items received, chests of that kind left]; the client reads element 0.
        app.Post("/trunk/openTrunk", r =>
        {
            var c = r.Character;
            var id = r.Text("trunkId", "rương");
            if (c.Trunks.GetValueOrDefault(id) <= 0)
                throw Api.Fail(400, "Bạn không có rương này");
            c.Trunks[id]--;
            return new object[] { Open(c, id), c.Trunks[id] };
        });
    }
}
