/*
 * Checks buying from the shop screen against the server's inventory and wallet. Buy clicks a row's
 * buy button, confirms in the purchase dialog and waits for given text; Owned reads a count from
 * the server's inventory while holding the lock on the server state. One account goes through a
 * plain item purchase, a box purchase shown through an opening animation, and two refused
 * purchases, with prices checked on screen and balances on the server.
 */
using System.Linq;
using GameServer;
using Xunit;

[Collection("game")]
public class ShopTests
{
    private readonly GameFixture game;

    public ShopTests(GameFixture game) => this.game = game;


    internal static int Owned(GameFixture game, string user, string itemId)
    {
        // Locking game.Server.State keeps the read from interleaving with server code that changes
        // the character.
        lock (game.Server.State)
            return InventoryApi.Owned(game.CharacterOf(user), itemId);
    }

    private static string Buy(Player player, string row, string wait)
    {
        // row is a path under UIShop; the confirmation dialog must be accepted before anything is
        // bought.
        player.Run($"click UIShop/{row}/btnBuy");
        player.Run("click UIXacNhanMua/btnMua");
        return player.WaitFor(wait);
    }

    [Fact]
    public void BuyingTakesThePriceAndGivesTheItem()
    {
        var player = game.MainScreen("cuahang");
        player.Run("click UIMain/goldUI/btnAdd");
        var shop = player.WaitFor("Rương Vàng");
        // Starting balances are 1.000 gold, shown with a dot as thousands separator, and 50
        // diamonds.
        Assert.Contains("UIShop/goldUI/txtValue: 1.000", shop);
        Assert.Contains("UIShop/diamondUI/txtValue: 50", shop);
        Assert.Contains("tfCashAndBoosts/ItemShop/txtInfo: Mũ Rơm", shop);
        Assert.DoesNotContain("Hết hàng", shop);

        Assert.Contains("Mua vật phẩm thành công", Buy(player, "CashAndBoosts/tfCashAndBoosts/ItemShop", "thành công"));
        player.Run("click UIThongBao/btnClose");
        // The hat costs 200 (1.000 to 800); once bought its row shows sold out and its name is
        // gone.
        shop = player.WaitFor("Hết hàng");
        Assert.Contains("UIShop/goldUI/txtValue: 800", shop);
        Assert.DoesNotContain("Mũ Rơm", shop);
        Assert.Equal(1, Owned(game, "cuahang", "mu-rom"));

        // The box costs 300 (800 to 500); the animation counts its quantity down as it is closed,
        // and after four closes it is gone.
        Assert.Contains("UITrunkAni/itemAvatar/txtQuantity: 2", Buy(player, "tfBoxes/ItemShopBox[0]", "[UITrunkAni]"));
        player.Run("click UITrunkAni/btnClose");
        player.Run("click UITrunkAni/btnClose");
        Assert.Contains("UITrunkAni/itemAvatar/txtQuantity: 1", player.WaitFor("txtQuantity: 1"));
        player.Run("click UITrunkAni/btnClose");
        player.Run("click UITrunkAni/btnClose");
        Assert.DoesNotContain("[UITrunkAni]", player.WaitFor("UIShop/goldUI/txtValue: 500"));
        // The server then holds two of Catalog.Stone and one "tui-vang".
        Assert.Equal(2, Owned(game, "cuahang", Catalog.Stone));
        Assert.Equal(1, Owned(game, "cuahang", "tui-vang"));

        // 2000 gold with 500 left, then real money: both refused, nothing taken.
        Assert.Contains("Mua thất bại", Buy(player, "tfGems/ItemGem[1]", "Mua thất bại"));
        player.Run("click UIThongBao/btnClose");
        Assert.Contains("Mua thất bại", Buy(player, "tfGems/ItemGem[0]", "Mua thất bại"));
        var character = game.CharacterOf("cuahang");
        // Gold and diamonds are unchanged at 500 and 50 after both refusals.
        Assert.Equal((500, 50), (character.gold, character.diamond));
    }
}
