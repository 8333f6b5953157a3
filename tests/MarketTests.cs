/*
 * Tests the market map, its areas, the listing screen, the stall and the server's market refusals.
 * OtherPlayer places a second account and character straight into server state, connects them over
 * Socket.IO with an issued token and keeps every event. The tests drive the game client with
 * Player, move the other player with raw emits and assert on screens, on received events and on
 * server state, which they read and change under its lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using GameServer;
using SocketIOClient;
using Xunit;

/// <summary>
/// Another player: an account with a character made in the server's state, connected as a bare
/// Socket.IO client; it keeps every event it receives.
/// </summary>
internal sealed class OtherPlayer : IDisposable
{
    /// <summary>
    /// A concurrent queue, because the socket callback adds events on the client's threads while
    /// the test thread enumerates a snapshot of it.
    /// </summary>
    private readonly ConcurrentQueue<(string Name, string Json)> received = new();
    public Character Character { get; }
    public SocketIO Socket { get; }
    public string Token { get; }

    /// <summary>
    /// The account, character and token are made directly in the state under its lock, so no
    /// sign-up runs. level sets the label other clients show, e.g. level 3 gives "Lv.3 binh".
    /// </summary>
    public OtherPlayer(GameFixture game, string user, int level = 1)
    {
        var state = game.Server.State;
        lock (state)
        {
            var account = new Account { user_name = user, Password = "matkhau" };
            state.Accounts[account.user_id] = account;
            Character = new Character { user_id = account.user_id, Class = "LOI", level = level };
            state.Characters[Character.character_id] = Character;
            Token = state.Issue(account.user_id, Character.character_id).AccessToken;
        }
        // WebSocket transport only; the token goes bare in the Authorization header, unlike the
        // "Bearer" scheme the HTTP test uses. The handler is attached before connecting, so no
        // early event is missed.
        Socket = new SocketIO(new Uri(game.Server.Address), new SocketIOOptions
        {
            Transport = SocketIOClient.Transport.TransportProtocol.WebSocket,
            ExtraHeaders = new Dictionary<string, string> { ["Authorization"] = Token },
        });
        Socket.OnAny((name, response) => received.Enqueue((name, response.ToString())));
        Socket.ConnectAsync().Wait();
    }

    public void Emit(string name, object data = null) =>
        (data == null ? Socket.EmitAsync(name) : Socket.EmitAsync(name, data)).Wait();

    /// <summary>The received events of that name, oldest first.</summary>
    public List<string> Got(string name) => received.Where(e => e.Name == name).Select(e => e.Json).ToList();

    /// <summary>Waits for an event of that name whose payload holds the text.</summary>
    public string WaitFor(string name, string text = "", double seconds = 20)
    {
        // Polls every 50 ms and returns the oldest payload of that name holding the text. The
        // default empty text matches any payload, and a timeout throws TimeoutException.
        var end = DateTime.UtcNow.AddSeconds(seconds);
        string found;
        while ((found = Got(name).FirstOrDefault(j => j.Contains(text))) == null && DateTime.UtcNow < end)
            Thread.Sleep(50);
        return found ?? throw new TimeoutException($"no {name} with {text}");
    }

    public void Dispose() => Socket.DisconnectAsync().Wait();
}

[Collection("game")]
public class MarketTests
{
    private readonly GameFixture game;

    public MarketTests(GameFixture game) => this.game = game;

    /// <summary>The main screen, then the area list's one area: the market map with its chat box.</summary>
    internal static Player EnterMarket(GameFixture game, string user)
    {
        var player = game.MainScreen(user);
        player.WaitFor("[marker at");
        player.Run("click UIMain.ClickKhuVuc");
        player.Run("click UIKhuVuc/scrollKhuVuc/ItemKhuVuc/btnClick");
        player.WaitFor("[ChoTroi]");
        return player;
    }

    /// <summary>
    /// The final call's result is returned, so on timeout Assert.True gets false.
    /// </summary>
    internal static bool Eventually(Func<bool> done, double seconds = 20)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < end)
            Thread.Sleep(50);
        return done();
    }

    [Fact]
    public void EnterTheMarketMapAndSeeOthersComeMoveAndGo()
    {
        // binh has joined and its reply, holding "area", has come before the client enters, so the
        // client should list binh on arrival.
        using var other = new OtherPlayer(game, "binh", level: 3);
        other.Emit("join-market-area");
        other.WaitFor("join-market-area", "\"area\"");

        var player = game.MainScreen("an");
        player.WaitFor("[marker at");
        Assert.Contains("Hoa Lư", player.Run("click UIMain.ClickKhuVuc") + player.Run("show"));
        player.Run("click UIKhuVuc/scrollKhuVuc/ItemKhuVuc/btnClick");
        // Own body at 0,0 labelled "Lv.1 an"; the map shows the world chat icon and the close
        // button instead of UIChatAll.
        var screen = player.WaitFor("Lv.3 binh");
        Assert.Contains("[body at 0,0]", screen);
        Assert.Contains("Lv.1 an", screen);
        Assert.Contains("UIMain/btnClose [button]", screen);
        Assert.DoesNotContain("UIChatAll", screen);
        Assert.Contains("UIChatWordSpace/btnIconChat", screen);
        other.WaitFor("join-market-area", "\"name\":\"an\"");
        // The default hair has no back-hair ("tocsau") frames, so its layer is hidden.
        Assert.False(GameFixture.OnMainThread(() => UnityEngine.Object.FindObjectsOfType<PlayerBodyWorlSpace>()
            .First(b => b.IsLocal).transform.Find("bodyTrangPhuc/sTocSau").gameObject.activeSelf));

        // The move goes out as market-move with x 1.5 and y 0.5 and moves the own body; binh's
        // move to -2,1 shows on the client too.
        player.Run("click MapWorldSpace.SetPositionMove 1.5,0.5");
        other.WaitFor("market-move", "\"x\":1.5,\"y\":0.5");
        player.WaitFor("[body at 1.5,0.5]");

        other.Emit("market-move", new { x = -2, y = 1 });
        player.WaitFor("[body at -2,1]");
        other.Emit("leave-market-area");
        Assert.True(Eventually(() => !player.Run("show").Contains("binh")));
        other.Emit("join-market-area");
        player.WaitFor("Lv.3 binh");

        // Closing the map emits leave-market-area and brings back UIChatAll.
        player.Run("click UIMain/btnClose");
        other.WaitFor("leave-market-area");
        screen = player.WaitFor("UIChatAll");
        Assert.DoesNotContain("[ChoTroi]", screen);
        Assert.DoesNotContain("UIChatWordSpace", screen);
    }

    [Fact]
    public void TheAreaNpcChangesTheArea()
    {
        using var first = new OtherPlayer(game, "cuc");
        using var second = new OtherPlayer(game, "dao");
        // cuc stays in the area it joins, while dao changes to areaId 2; em then enters with cuc
        // only, not dao.
        first.Emit("join-market-area");
        second.Emit("join-market-area");
        second.WaitFor("join-market-area", "\"area\"");
        second.Emit("change-market-area", new { areaId = 2 });
        second.WaitFor("change-market-area", "\"areaId\":2");
        var player = EnterMarket(game, "em");
        Assert.DoesNotContain("dao", player.WaitFor("Lv.1 cuc"));

        // The NPC list labels entry 2 "3"; choosing entry 1 puts em with dao, off cuc's screen,
        // and each other player receives the matching leave or join.
        player.Run("enter ChoTroi/MapWorldSpace/NPCKhuVuc");
        var screen = player.WaitFor("ButtonItemChuyenKhu[2]/txtKhu: 3");
        Assert.StartsWith("[UIChuyenKhu]", screen);
        player.Run("click UIChuyenKhu/scroll/content/ButtonItemChuyenKhu[1]/btnClick");
        screen = player.WaitFor("Lv.1 dao");
        Assert.DoesNotContain("cuc", screen);
        Assert.DoesNotContain("[UIChuyenKhu]", screen);
        first.WaitFor("leave-market-area", "socketIdLeave");
        second.WaitFor("join-market-area", "\"name\":\"em\"");

        // Choosing the same area again sends a second join for em to dao, counted as 2, and after
        // 0.5 seconds dao is still shown.
        player.Run("enter ChoTroi/MapWorldSpace/NPCKhuVuc");
        player.WaitFor("ButtonItemChuyenKhu[2]/txtKhu: 3");
        player.Run("click UIChuyenKhu/scroll/content/ButtonItemChuyenKhu[1]/btnClick");
        Assert.True(Eventually(() => second.Got("join-market-area").Count(j => j.Contains("\"name\":\"em\"")) == 2));
        player.Run("wait 0.5");
        Assert.Contains("Lv.1 dao", player.Run("show"));
    }

    [Fact]
    public void TheMarketSellsAListingToTheBuyer()
    {
        using var seller = new OtherPlayer(game, "giang");
        var hair = Catalog.FindItem("48760");
        // Prices are 100 to 114 plus 5000 for i = 15, all 16 from binh's seller. The list runs
        // highest first, 15 per page: page 1 runs 5000, 114 down to 101, and page 2 holds only
        // 100.
        lock (game.Server.State)
            for (int i = 0; i < 16; i++)
                game.Server.State.Listings.Add(new Listing { price = i == 15 ? 5000 : 100 + i, quantity = 1, item = hair, Level = 1, SellerId = seller.Character.character_id });
        var player = EnterMarket(game, "hanh");
        player.Run("enter ChoTroi/MapWorldSpace/NPCChoTroi");
        player.Run("click NPCChoTroi.ClickChoTroi");
        var screen = player.WaitFor("txtPage: 1/2");
        Assert.Contains("UIChoTroi/txtMoney: 1,000", screen);
        Assert.Contains("item[0]/txtPrice: 5000", screen);
        Assert.Contains("item[14]/txtPrice: 101", screen);
        player.Run("click UIChoTroi/dsItemChoTroi/btnNext");
        screen = player.WaitFor("txtPage: 2/2");
        Assert.Contains("item[0]/txtPrice: 100", screen);
        Assert.DoesNotContain("item[1]/", screen);
        player.Run("click UIChoTroi/dsItemChoTroi/btnPrev");
        player.WaitFor("txtPage: 1/2");
        // The buyer's tokens are copied and then removed, so the next page request fails. The
        // popup appears and the page stays at 1/2. The copy puts them back afterwards.
        Dictionary<string, Session> ended;
        lock (game.Server.State)
        {
            var id = game.Server.State.FindAccount("hanh").user_id;
            ended = game.Server.State.AccessTokens.Where(t => t.Value.AccountId == id).ToDictionary(t => t.Key, t => t.Value);
            foreach (var t in ended.Keys)
                game.Server.State.AccessTokens.Remove(t);
        }
        player.Run("click UIChoTroi/dsItemChoTroi/btnNext");
        screen = player.WaitFor("[UIThongBao]");
        Assert.Contains("btnNext [button]", screen);
        Assert.Contains("txtPage: 1/2", screen);
        player.Run("click UIThongBao/btnClose");
        lock (game.Server.State)
            foreach (var t in ended)
                game.Server.State.AccessTokens.Add(t.Key, t.Value);

        // 5000 is more than the new character's gold of 1,000, so the server refuses.
        player.Run("click UIChoTroi/dsItemChoTroi/dsItems/item[0]/btnClick");
        Assert.Contains("Tóc Búi", player.WaitFor("[UIXacNhanMuaChoTroi]"));
        player.Run("click UIXacNhanMuaChoTroi/btnConfirm");
        Assert.StartsWith("[UIThongBao]", player.WaitFor("Không đủ vàng"));
        player.Run("click UIThongBao/btnClose");

        // Item 1 costs 114: 1000 − 114 leaves 886, 15 listings fit on one page, and 113 moves up
        // to item 1.
        player.Run("click UIChoTroi/dsItemChoTroi/dsItems/item[1]/btnClick");
        Assert.Contains("UIXacNhanMuaChoTroi/txtPrice: 114", player.Run("show"));
        player.Run("click UIXacNhanMuaChoTroi/btnConfirm");
        player.WaitFor("Mua thành công");
        screen = player.WaitFor("UIChoTroi/txtMoney: 886");
        Assert.Contains("item[1]/txtPrice: 113", screen);
        Assert.Contains("txtPage: 1/1", screen);
        player.Run("click UIThongBao/btnClose");
        Assert.DoesNotContain("[UIXacNhanMuaChoTroi]", player.Run("show"));
        lock (game.Server.State)
        {
            // The seller began at 1000 gold, so 1000 + 114 = 1114.
            Assert.Equal(1114, seller.Character.gold);
            Assert.Equal(15, game.Server.State.Listings.Count);
            var buyer = game.CharacterOf("hanh");
            Assert.Contains(buyer.Inventory, b => b.item_id == "48760" && !b.in_use);
        }
    }

    [Fact]
    public void TheStallListsAnItemAndTakesItBack()
    {
        var player = EnterMarket(game, "khoa");
        lock (game.Server.State)
        {
            var c = game.CharacterOf("khoa");
            Rewards.AddItem(c, Catalog.FindItem("48770"), 1);
        }
        player.Run("enter ChoTroi/MapWorldSpace/NPCChoTroi");
        player.Run("click NPCChoTroi.ClickGiangHang");
        // A new character has stall slots 0 to 2 open and 3 up locked; the quantity is fixed at 1
        // because only one item is owned.
        var screen = player.WaitFor("ItemKho/txtQuantity: 1");
        Assert.Contains("slot[2]/btnClick", screen);
        Assert.DoesNotContain("slot[2] [locked]", screen);
        Assert.Contains("slot[3] [locked]", screen);
        Assert.Contains("slot[5] [locked]", screen);
        player.Run("click UITreoBanHang/KhoItem/scrollKho/content/ItemKho/btnClick");
        screen = player.WaitFor("[UIXacNhanBanHoan]");
        Assert.Contains("Tóc Dài", screen);
        Assert.Contains("inputSoLuong [input, locked]: 1", screen);
        // A price in words is refused; 250 puts the item in slot 0 and takes it off the list.
        player.Run("type UIXacNhanBanHoan/inputGia hai trăm");
        player.Run("click UIXacNhanBanHoan/btnXacNhan");
        Assert.StartsWith("[UIThongBao]", player.WaitFor("Vui lòng nhập đúng số lượng và giá"));
        player.Run("click UIThongBao/btnClose");
        player.Run("type UIXacNhanBanHoan/inputGia 250");
        player.Run("click UIXacNhanBanHoan/btnXacNhan");
        player.WaitFor("Đăng bán thành công");
        player.Run("click UIThongBao/btnClose");
        screen = player.WaitFor("slot[0]/soLuongGameObj/txtSoLuong: 1");
        Assert.DoesNotContain("ItemKho", screen);
        Assert.DoesNotContain("[UIXacNhanBanHoan]", screen);

        // A listed slot shows its price locked, and the same button then cancels, returning the
        // item and removing the listing.
        player.Run("click UITreoBanHang/KyGui/DSItems/slot[0]/btnClick");
        screen = player.WaitFor("[UIXacNhanBanHoan]");
        Assert.Contains("inputGia [input, locked]: 250", screen);
        Assert.Contains("txtBtnXacNhan: Huỷ", screen);
        player.Run("click UIXacNhanBanHoan/btnXacNhan");
        player.WaitFor("Huỷ bán thành công");
        screen = player.WaitFor("ItemKho/txtQuantity: 1");
        Assert.DoesNotContain("soLuongGameObj", screen);
        lock (game.Server.State)
            Assert.DoesNotContain(game.Server.State.Listings, l => l.price == 250);
    }

    [Fact]
    public void TheMarketRefusesOverSellingAFullStallAndBuyingOnesOwn()
    {
        // The seller has one box of 4 items and calls the HTTP market routes with its token as a
        // Bearer header.
        using var seller = new OtherPlayer(game, "phong");
        string box;
        lock (game.Server.State)
            box = Rewards.AddItem(seller.Character, Catalog.FindItem("48750"), 4).box_id;
        using var http = new HttpClient { BaseAddress = new Uri(game.Server.Address) };
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", seller.Token);
        string Post(string path, string body)
        {
            var answer = http.PostAsync(path, new StringContent(body, Encoding.UTF8, "application/json")).Result;
            // Gives the status code, then the body, so asserts can match either.
            return (int)answer.StatusCode + " " + answer.Content.ReadAsStringAsync().Result;
        }
        var sell = "{\"boxId\":\"" + box + "\",\"price\":10,\"quantity\":";
        // Quantity 5 exceeds the box's 4 and gets 400. Three listings of 1 each get 201, and a
        // fourth is refused because the three slots are full.
        Assert.StartsWith("400", Post("/market/registerSellItem", sell + "5}"));
        for (int i = 0; i < 3; i++)
            Assert.StartsWith("201", Post("/market/registerSellItem", sell + "1}"));
        Assert.Contains("Đã hết ô treo bán", Post("/market/registerSellItem", sell + "1}"));
        var own = game.Server.State.Listings.Last().selling_item_id;
        // The last listing is the seller's own; buying it is refused, and the box keeps 4 − 3 = 1.
        Assert.Contains("Không thể mua vật phẩm của chính mình", Post("/market/buySellingItem", "{\"sellingItemId\":\"" + own + "\"}"));
        Assert.Equal(1, seller.Character.Inventory.Single(b => b.box_id == box).quantity);
    }
}
