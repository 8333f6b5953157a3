/*
 * Drives the game client through the inventory screen (Kho), the chest buttons and the forge while
 * reading and editing the in-process server's state directly. Give, and Owned from ShopTests, work
 * on that state under its lock. Each test checks both the client's screen dump and what the server
 * holds, and each signs up its own user so the tests keep to separate characters.
 */
using System.Linq;
using GameServer;
using Xunit;
using static ShopTests;

[Collection("game")]
public class InventoryTests
{
    private readonly GameFixture game;

    public InventoryTests(GameFixture game) => this.game = game;

    /// <summary>
    /// The lock keeps the running server off the state while the item is added; CharacterOf takes
    /// the same lock again, which a C# lock allows on one thread. The tests give items before
    /// opening or reopening a screen so the client loads them.
    /// </summary>
    private void Give(string user, string itemId, int quantity)
    {
        lock (game.Server.State)
            Rewards.AddItem(game.CharacterOf(user), Catalog.FindItem(itemId), quantity);
    }

    [Fact]
    public void UsingWearingAndTakingOffItems()
    {
        var player = game.MainScreen("kho");
        Give("kho", "tui-vang", 1);
        Give("kho", "mu-rom", 1);
        player.Run("click UIMain.ClickKho");
        // Waiting for ItemKho[1] means two list entries, indexed from 0; wearing slot 4 already
        // holds the new character's level-1 item.
        Assert.Contains("UIKho/itemWeareds[4]/objLv/txtLv: Lv.1", player.WaitFor("ItemKho[1]"));

        // Entry 0 is the bag given first: its popup can use it but has no wear button, and using
        // it shows gold 1.500 on the main screen.
        player.Run("click UIKho/scrollKho/content/ItemKho[0]/btnClick");
        var info = player.WaitFor("[UIInfoItem]");
        Assert.Contains("Túi Vàng", info);
        Assert.Contains("UIInfoItem/btnUse: Dùng", info);
        Assert.DoesNotContain("btnWear", info);
        player.Run("click UIInfoItem.ClickUse");
        Assert.Contains("UIMain/goldUI/txtValue: 1.500", player.WaitFor("1.500"));

        // Only one entry is left, so the path has no index.
        player.Run("click UIKho/scrollKho/content/ItemKho/btnClick");
        info = player.WaitFor("[UIInfoItem]");
        Assert.Contains("UIInfoItem/btnWear: Mặc", info);
        Assert.Contains("UIInfoItem/btnUp: Nâng cấp", info);
        Assert.DoesNotContain("btnThao", info);
        player.Run("click UIInfoItem.ClickWear");
        // Wearing moves the helmet out of the list into wearing slot 3, and the main screen's
        // avatar lists it too.
        var kho = player.WaitFor("itemWeareds[3]/objLv");
        Assert.DoesNotContain("ItemKho", kho);
        Assert.Contains(UIMain.instance.GetComponentInChildren<UIAvatarPlayer>().GetItems(), i => i.Item_id == "mu-rom");

        player.Run("click UIKho/itemWeareds[3]/btnClick");
        info = player.WaitFor("[UIInfoItem]");
        Assert.Contains("UIInfoItem/btnThao: Tháo", info);
        Assert.DoesNotContain("btnWear", info);
        // Taking it off empties slot 3, brings back a list entry and drops mu-rom from the
        // character's items on the server.
        player.Run("click UIInfoItem.ClickThao");
        Assert.DoesNotContain("itemWeareds[3]/objLv", player.WaitFor("ItemKho"));
        Assert.DoesNotContain(game.CharacterOf("kho").items, b => b.item_id == "mu-rom");
    }

    [Fact]
    public void ChestButtonsOpenTheChests()
    {
        var player = game.MainScreen("ruong");
        // Two chests are set straight into server state; once the check-in popup is closed, the
        // chest button shows the count 2.
        lock (game.Server.State)
            game.CharacterOf("ruong").Trunks["trunk-bac"] = 2;
        player.Run("click UIDiemDanh/btnClose");
        player.WaitFor("ButtonTrunk/txtSoLuong: 2");
        player.Run("click UIMain/TrunkManager/ButtonTrunk/btnClick");
        // One chest opens: its first reward shows quantity 4 and the count drops to 1.
        var screen = player.WaitFor("[UITrunkAni]");
        Assert.Contains("UITrunkAni/itemAvatar/txtQuantity: 4", screen);
        Assert.Contains("ButtonTrunk/txtSoLuong: 1", screen);
        // Two closes move on to the next reward, quantity 1, and two more end the animation; the
        // server then holds 4 stones and 1 mu-rom.
        player.Run("click UITrunkAni/btnClose");
        player.Run("click UITrunkAni/btnClose");
        Assert.Contains("UITrunkAni/itemAvatar/txtQuantity: 1", player.WaitFor("txtQuantity: 1"));
        player.Run("click UITrunkAni/btnClose");
        player.Run("click UITrunkAni/btnClose");
        Assert.DoesNotContain("[UITrunkAni]", player.Run("show"));
        Assert.Equal((4, 1), (Owned(game, "ruong", Catalog.Stone), Owned(game, "ruong", "mu-rom")));

        // Opening the last chest removes the button, and the server keeps the key with count 0.
        player.Run("click UIMain/TrunkManager/ButtonTrunk/btnClick");
        player.WaitFor("[UITrunkAni]");
        Assert.DoesNotContain("ButtonTrunk", player.Run("show"));
        Assert.Equal(0, game.CharacterOf("ruong").Trunks["trunk-bac"]);
    }

    [Fact]
    public void ForgeRaisesTheLevelForItsMaterials()
    {
        var player = game.MainScreen("renduc");
        player.Run("click UIMain.ClickKho");
        player.WaitFor("itemWeareds[4]/objLv");
        player.Run("click UIKho/itemWeareds[4]/btnClick");
        player.Run("click UIInfoItem.ClickUp");
        // The forge needs 2 stones: 0/2 is red, and forging ends in a refusal popup with no
        // spinner left.
        Assert.Contains("<color=red>0/2", player.WaitFor("0/2"));
        player.Run("click UIForge.ClickForge");
        var screen = player.WaitFor("Không đủ nguyên liệu");
        Assert.StartsWith("[UIThongBao]", screen);
        Assert.DoesNotContain("(spinner)", screen);
        player.Run("click UIThongBao/btnClose");
        player.Run("click UIForge/btnClose");

        Give("renduc", Catalog.Stone, 2);
        player.Run("click UIKho/itemWeareds[4]/btnClick");
        player.Run("click UIInfoItem.ClickUp");
        Assert.Contains("<color=green>2/2", player.WaitFor("2/2"));
        player.Run("click UIForge.ClickForge");
        // With 2 stones given, forging shows a spinner, polled for up to 20 seconds until it is
        // gone.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => !player.Run("show").Contains("(spinner)"), 20000));
        player.Run("click UIForge.ClickShowDescription");
        Assert.Contains("UIThongBao/txtInfo: Kiếm Gỗ", player.WaitFor("[UIThongBao]"));
        player.Run("click UIThongBao/btnClose");
        player.Run("click UIForge/btnClose");
        // The open Kho still holds the level-1 sword, which the server no longer has.
        player.Run("click UIKho/itemWeareds[4]/btnClick");
        player.Run("click UIInfoItem.ClickUp");
        screen = player.WaitFor("Không tìm thấy vật phẩm");
        Assert.StartsWith("[UIThongBao]", screen);
        Assert.DoesNotContain("(spinner)", screen);
        player.Run("click UIThongBao/btnClose");
        player.Run("click UIForge/btnClose");
        player.Run("click UIKho/btnClose");
        // Reopening Kho loads the level-2 item, and both stones are spent.
        player.Run("click UIMain.ClickKho");
        Assert.Contains("UIKho/itemWeareds[4]/objLv/txtLv: Lv.2", player.WaitFor("Lv.2"));
        Assert.Equal(0, Owned(game, "renduc", Catalog.Stone));
    }
}
