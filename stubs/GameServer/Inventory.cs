// Part of the game server's stand-in: the character's inventory (/inventory/items), wearing,
// removing and using items, and the forge (/inventory/getDetailItem, /inventory/mergeItem). The
// item calls all take {"item": {"itemId", "level"}}.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public static class InventoryApi
{
    /// <summary>What using an item from the inventory gives.</summary>
    public static readonly Dictionary<string, Reward> Effects = new() { ["tui-vang"] = Reward.Gold(500) };

    private static readonly string[] NotWorn = { "SUPPORT", "SUPPORT_INVENTORY", "PIECE", "TRUNK", "EVENT" };

    /// <summary>Weapons of every kind share one slot; the other worn kinds have a slot each.</summary>
    private static string Slot(Box b) => b.item.type.StartsWith("TRANG_BI_VU_KHI") ? "VU_KHI" : b.item.type;

    public static int Owned(Character c, string itemId) =>
        c.Inventory.Where(b => b.item_id == itemId && !b.in_use).Sum(b => b.quantity);

    /// <summary>The box of the body's item and level that `which` accepts; 404 when there is none.</summary>
    private static Box Find(Req r, Func<Box, bool> which)
    {
        var item = r.Body["item"] as JsonObject ?? throw Api.Fail(400, "Thiếu vật phẩm");
        var id = item["itemId"]?.ToString();
        var level = item["level"]?.GetValue<int>() ?? 1;
        return r.Character.Inventory.FirstOrDefault(b => b.item_id == id && b.level_number == level && which(b))
            ?? throw Api.Fail(404, "Không tìm thấy vật phẩm");
    }

    private static void TakeOff(Character c, Box box)
    {
        box.in_use = false;
        var same = c.Inventory.Find(b => b != box && b.item_id == box.item_id && b.level_number == box.level_number && !b.in_use);
        if (same != null)
        {
            same.quantity += box.quantity;
            c.Inventory.Remove(box);
        }
    }

    private static void Take(Character c, string itemId, int quantity)
    {
        foreach (var box in c.Inventory.Where(b => b.item_id == itemId && !b.in_use).ToList())
        {
            var n = Math.Min(quantity, box.quantity);
            box.quantity -= n;
            quantity -= n;
            if (box.quantity == 0)
                c.Inventory.Remove(box);
        }
    }

    public static void Map(WebApplication app)
    {
        app.Get("/inventory/items", r => new { items = r.Character.Inventory });

        app.Post("/inventory/wearItem", r =>
        {
            var c = r.Character;
            var box = Find(r, b => !b.in_use);
            var lv = box.level_item_info;
            if (NotWorn.Contains(box.item.type))
                throw Api.Fail(400, "Vật phẩm này không mặc được");
            if (c.strength < lv.require_strength || c.agility < lv.require_agility || c.intelligence < lv.require_intelligence)
                throw Api.Fail(400, "Không đủ chỉ số để mặc vật phẩm này");
            foreach (var worn in c.Inventory.Where(b => b.in_use && Slot(b) == Slot(box)).ToList())
                TakeOff(c, worn);
            if (box.quantity > 1)
            {
                box.quantity--;
                c.Inventory.Add(box = new Box(box.item) { level_number = box.level_number });
            }
            box.in_use = true;
            return box;
        });

        app.Post("/inventory/removeItem", r =>
        {
            var box = Find(r, b => b.in_use);
            TakeOff(r.Character, box);
            return box;
        });

        app.Post("/inventory/useItem", r =>
        {
            var c = r.Character;
            var box = Find(r, b => !b.in_use);
            if (!Effects.TryGetValue(box.item_id, out var effect))
                throw Api.Fail(400, "Vật phẩm này không dùng được");
            Take(c, box.item_id, 1);
            Rewards.Give(c, effect);
            return new { box.item_id, quantity = Owned(c, box.item_id) };
        });

        // The item with its level's materials: needed (quantity) and owned (current_quantity).
        app.Post("/inventory/getDetailItem", r =>
        {
            var c = r.Character;
            var box = Find(r, _ => true);
            var node = JsonSerializer.SerializeToNode(box, Api.Json);
            node["level_item_info"]["require_material"] = JsonSerializer.SerializeToNode(
                box.level_item_info.Materials.Select(m =>
                {
                    var def = Catalog.FindItem(m.Key);
                    return new { item = def, def.Level(1).avatar, def.Level(1).rate, quantity = m.Value, current_quantity = Owned(c, m.Key) };
                }), Api.Json);
            return node;
        });

        // Raises the item one level for its level's materials.
        app.Post("/inventory/mergeItem", r =>
        {
            var c = r.Character;
            var box = Find(r, _ => true);
            var materials = box.level_item_info.Materials;
            if (box.level_number >= box.item.Levels.Count)
                throw Api.Fail(400, "Vật phẩm đã đạt cấp tối đa");
            if (materials.Any(m => Owned(c, m.Key) < m.Value))
                throw Api.Fail(400, "Không đủ nguyên liệu để nâng cấp");
            foreach (var m in materials)
                Take(c, m.Key, m.Value);
            if (box.quantity > 1)
            {
                box.quantity--;
                return Rewards.AddItem(c, box.item, 1, box.level_number + 1);
            }
            box.level_number++;
            return box;
        });
    }
}
