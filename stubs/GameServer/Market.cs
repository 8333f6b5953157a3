// Part of the game server's stand-in: the market map (areas, moves, area chat), the world chat, and
// the market's listings and stalls (/market/...). Prices are paid in gold, the user-info money.
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer;

/// <summary>A market listing: the client's SellingItemInfoModel.</summary>
public sealed class Listing
{
    public string selling_item_id = Api.NewId();
    public int price;
    public int quantity;
    public ItemDef item;
    public LevelItemInfo level_item_info => item.Level(Level);
    [JsonIgnore] public int Level;
    [JsonIgnore] public string SellerId;
}

public sealed partial class State
{
    /// <summary>Every listing, oldest first.</summary>
    public List<Listing> Listings { get; } = new();
}

public static class MarketApi
{
    public const int Areas = 3;
    /// <summary>MapWorldSpaceSetting.SoLuongNguoiToiDaMap: a new arrival goes to the first area below it.</summary>
    public const int AreaSize = 20;

    private sealed class Spot
    {
        public int Area;
        public float X, Y;
    }

    public static void Map(WebApplication app, SocketHub hub)
    {
        string Room(int area) => "market-" + area;
        Spot SpotOf(GameSocket s) => s.Data.GetValueOrDefault("market") as Spot;

        object Info(GameSocket s)
        {
            var c = hub.State.CharacterNow(s.CharacterId);
            var clothes = new Dictionary<string, string>();
            foreach (var box in c.items)
                clothes[box.item.type] = box.level_item_info.avatar;
            var spot = SpotOf(s);
            return new { socketId = s.Id, name = hub.State.Accounts[s.AccountId].user_name, level = c.level, clothes, position = new { x = spot.X, y = spot.Y } };
        }

        void Leave(GameSocket s)
        {
            if (SpotOf(s) is not Spot spot)
                return;
            s.Data.Remove("market");
            hub.Leave(s, Room(spot.Area));
            hub.EmitTo(Room(spot.Area), "leave-market-area", new { socketIdLeave = s.Id });
        }

        void Enter(GameSocket s, int area, string answer)
        {
            Leave(s);
            var others = hub.InRoom(Room(area)).ToList();
            s.Data["market"] = new Spot { Area = area };
            hub.Join(s, Room(area));
            s.Emit(answer, new { type = "area", areaId = area, players = others.Select(Info).ToList() });
            hub.EmitTo(Room(area), "join-market-area", Info(s), s);
        }

        object Chat(GameSocket s, JsonNode body)
        {
            var message = body?["message"]?.ToString();
            return string.IsNullOrEmpty(message) ? null
                : new { from = new { socketId = s.Id, userName = hub.State.Accounts[s.AccountId].user_name }, message };
        }

        hub.On("join-market-area", (s, _) =>
        {
            if (s.CharacterId != null)
                Enter(s, Enumerable.Range(1, Areas).OrderBy(a => hub.InRoom(Room(a)).Count() >= AreaSize).First(), "join-market-area");
        });
        hub.On("change-market-area", (s, body) =>
        {
            var area = (int?)body?["areaId"] ?? 0;
            if (SpotOf(s) != null && area >= 1 && area <= Areas)
                Enter(s, area, "change-market-area");
        });
        hub.On("leave-market-area", (s, _) => Leave(s));
        hub.Disconnected += Leave;
        hub.On("market-move", (s, body) =>
        {
            if (SpotOf(s) is not Spot spot)
                return;
            spot.X = (float)body["x"];
            spot.Y = (float)body["y"];
            hub.EmitTo(Room(spot.Area), "market-move", new { socketId = s.Id, x = spot.X, y = spot.Y }, s);
        });
        hub.On("chat-area", (s, body) =>
        {
            if (SpotOf(s) is Spot spot && Chat(s, body) is object chat)
                hub.EmitTo(Room(spot.Area), "chat-area", chat);
        });
        hub.On("chat-all", (s, body) =>
        {
            if (Chat(s, body) is object chat)
                hub.EmitAll("chat-all", chat);
        });

        app.Get("/market/listArea", r =>
        {
            r.Authorize();
            return Enumerable.Range(1, Areas)
                .Select(a => new { marketId = a, name = "Khu " + a, currentNumberPlayers = hub.InRoom(Room(a)).Count() }).ToList();
        });

        app.Get("/market/listMarketItem", r =>
        {
            r.Authorize();
            var page = Math.Max(1, int.TryParse(r.Query("page"), out var p) ? p : 1);
            var size = Math.Max(1, int.TryParse(r.Query("size"), out var n) ? n : 15);
            var all = r.State.Listings;
            return new
            {
                items = all.AsEnumerable().Reverse().Skip((page - 1) * size).Take(size).ToList(),
                pagination = new { total = all.Count, page, size },
            };
        });

        app.Post("/market/buySellingItem", r =>
        {
            var buyer = r.Character;
            var id = r.Text("sellingItemId");
            var listing = r.State.Listings.Find(l => l.selling_item_id == id) ?? throw Api.Fail(404, "Vật phẩm đã được bán hoặc đã bị huỷ");
            if (listing.SellerId == buyer.character_id)
                throw Api.Fail(400, "Không thể mua vật phẩm của chính mình");
            Rewards.Take(buyer, "gold", listing.price);
            r.State.CharacterNow(listing.SellerId).gold += listing.price;
            Rewards.AddItem(buyer, listing.item, listing.quantity, listing.Level);
            r.State.Listings.Remove(listing);
            return new { message = "Mua thành công" };
        });

        app.Get("/market/listTradeItem", r => new { items = r.Character.Inventory.Where(b => !b.in_use).ToList() });

        app.Get("/market/listSellingItem", r =>
        {
            var id = r.Character.character_id;
            var own = r.State.Listings.Where(l => l.SellerId == id).ToList();
            return new { items = own, pagination = new { total = own.Count } };
        });

        app.Post("/market/registerSellItem", r =>
        {
            var c = r.Character;
            var boxId = r.Text("boxId");
            var box = c.Inventory.Find(b => b.box_id == boxId && !b.in_use) ?? throw Api.Fail(404, "Không tìm thấy vật phẩm trong kho");
            var quantity = r.Int("quantity");
            var price = r.Int("price");
            if (quantity < 1 || quantity > box.quantity)
                throw Api.Fail(400, "Số lượng không hợp lệ");
            if (price < 1)
                throw Api.Fail(400, "Giá bán phải lớn hơn 0");
            if (r.State.Listings.Count(l => l.SellerId == c.character_id) >= c.limit_market_sell_item)
                throw Api.Fail(400, "Đã hết ô treo bán");
            box.quantity -= quantity;
            if (box.quantity == 0)
                c.Inventory.Remove(box);
            var listing = new Listing { price = price, quantity = quantity, item = box.item, Level = box.level_number, SellerId = c.character_id };
            r.State.Listings.Add(listing);
            return new Answer(201, listing);
        });

        app.Post("/market/restoreSellItem", r =>
        {
            var c = r.Character;
            var id = r.Text("selling_item_id");
            var listing = r.State.Listings.Find(l => l.selling_item_id == id && l.SellerId == c.character_id)
                ?? throw Api.Fail(404, "Không tìm thấy vật phẩm đang bán");
            Rewards.AddItem(c, listing.item, listing.quantity, listing.Level);
            r.State.Listings.Remove(listing);
            return new { message = "Huỷ bán thành công" };
        });
    }
}
