// Part of the game server's stand-in: the shop's five lists (/shopItem/getItemOnce,
// getItemPeriodically, getItemTrunk, getItemInDay, getItemUnlimited) and buying (/shopItem/buyItem).
using System.Text.Json.Serialization;

namespace GameServer;

/// <summary>The client's ItemShopModel, with the list it belongs to and what it gives.</summary>
public sealed class ShopItem
{
    public string shop_item_id;
    public string shop_item_name;
    public string shop_item_description = "";
    public string shop_item_avatar = "";
    public int price;
    public string price_type = "gold";
    public int original_price;
    public LevelItemInfo level_item_info;
    public List<SubItem> sub_items = new();
    /// <summary>"once" (one purchase ever), "periodically", "trunk" (opened at once), "day" (one a day), "unlimited".</summary>
    [JsonIgnore] public string Section;
    [JsonIgnore] public List<Reward> Gives = new();
    [JsonIgnore] public string TrunkId;
}

public sealed partial class Character
{
    /// <summary>Shop item id to the UTC day ("yyyy-MM-dd") of its last purchase.</summary>
    [JsonIgnore] public Dictionary<string, string> ShopBought = new();
}

public static class ShopApi
{
    public static readonly List<ShopItem> Items = new()
    {
        Bundle("goi-tan-thu", "Gói Tân Thủ", "once", 10, "diamond", 30, (Catalog.Stone, 4), ("tui-vang", 2)),
        Bundle("goi-cuong-hoa", "Gói Cường Hóa", "periodically", 20, "diamond", 40, (Catalog.Stone, 6)),
        new() { shop_item_id = "goi-ruong", shop_item_name = "Gói Rương Đồng", Section = "periodically", price = 30,
            price_type = "diamond", original_price = 50, shop_item_avatar = "ruong_dong",
            sub_items = { new SubItem(new ItemDef { item_id = "trunk-dong", item_name = "Rương Đồng", type = "TRUNK" }, 2,
                new LevelItemInfo { level_number = 1, avatar = "ruong_dong" }) },
            Gives = { Reward.Trunk("trunk-dong", 2) } },
        Chest("trunk-dong", 300, "gold"),
        Chest("trunk-bac", 30, "diamond"),
        Chest("trunk-vang", 100, "diamond"),
        new() { shop_item_id = "mu-rom-ngay", shop_item_name = "Mũ Rơm", Section = "day", price = 200,
            shop_item_description = "Mỗi ngày mua được một lần", level_item_info = Catalog.FindItem("mu-rom").Level(1),
            Gives = { Item("mu-rom", 1) } },
        new() { shop_item_id = "kim-cuong-100", shop_item_name = "100 Kim Cương", Section = "unlimited", price = 20000,
            price_type = "money", shop_item_avatar = "kim_cuong", Gives = { Reward.Diamond(100) } },
        new() { shop_item_id = "kim-cuong-20", shop_item_name = "20 Kim Cương", Section = "unlimited", price = 2000,
            shop_item_avatar = "kim_cuong", Gives = { Reward.Diamond(20) } },
    };

    private static Reward Item(string id, int n) =>
        new() { reward_type = "item", quantity = n, item = Catalog.FindItem(id), level_item_info = Catalog.FindItem(id).Level(1) };

    private static ShopItem Bundle(string id, string name, string list, int price, string type, int original,
        params (string Item, int Quantity)[] items) => new()
    {
        shop_item_id = id, shop_item_name = name, Section = list, price = price, price_type = type,
        original_price = original, shop_item_avatar = id,
        sub_items = items.Select(x => new SubItem(Catalog.FindItem(x.Item), x.Quantity)).ToList(),
        Gives = items.Select(x => Item(x.Item, x.Quantity)).ToList(),
    };

    private static ShopItem Chest(string trunkId, int price, string type)
    {
        var trunk = Catalog.FindTrunk(trunkId);
        return new() { shop_item_id = "mua-" + trunkId, shop_item_name = trunk.name, Section = "trunk", price = price,
            price_type = type, shop_item_avatar = trunk.avatar, TrunkId = trunkId };
    }

    private static string Today => DateTime.UtcNow.ToString("yyyy-MM-dd");

    /// <summary>Whether the character may still buy it: a "once" item never again, a "day" item not again today.</summary>
    private static bool OnSale(Character c, ShopItem s) =>
        !c.ShopBought.TryGetValue(s.shop_item_id, out var day) || s.Section != "once" && (s.Section != "day" || day != Today);

    public static void Map(WebApplication app)
    {
        foreach (var (path, list) in new[] { ("getItemOnce", "once"), ("getItemPeriodically", "periodically"),
                     ("getItemTrunk", "trunk"), ("getItemInDay", "day"), ("getItemUnlimited", "unlimited") })
        {
            app.Get("/shopItem/" + path, r =>
            {
                var c = r.Character;
                return new { shopItems = Items.Where(s => s.Section == list && OnSale(c, s)).ToList() };
            });
        }

        // Takes the price, then gives the item; a chest is opened at once: {type: "TRUNK", collectedItems}.
        app.Post("/shopItem/buyItem", r =>
        {
            var c = r.Character;
            var item = Items.FirstOrDefault(s => s.shop_item_id == r.Text("shopItemId", "vật phẩm"))
                ?? throw Api.Fail(404, "Không tìm thấy vật phẩm");
            if (!OnSale(c, item))
                throw Api.Fail(400, "Vật phẩm đã hết hàng");
            Rewards.Take(c, item.price_type, item.price);
            c.ShopBought[item.shop_item_id] = Today;
            if (item.TrunkId != null)
                return new { type = "TRUNK", collectedItems = TrunkApi.Open(c, item.TrunkId) };
            item.Gives.ForEach(g => Rewards.Give(c, g));
            var given = item.Gives[0];
            return new { type = given.item?.type ?? given.reward_type.ToUpperInvariant(), gold = c.gold, diamond = c.diamond };
        });
    }
}
