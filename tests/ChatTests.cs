/*
 * Checks area and world chat between the game client and bare server clients. OtherPlayer sends
 * events and records the ones it receives, and Got lists them by event name. Messages are cut to
 * their first 50 characters, which the 61-character Long checks.
 */
using Xunit;

[Collection("game")]
public class ChatTests
{
    private const string Long = "0123456789012345678901234567890123456789012345678901234567890";

    private readonly GameFixture game;

    public ChatTests(GameFixture game) => this.game = game;

    [Fact]
    public void AreaChatShowsABubbleOverTheSender()
    {
        using var other = new OtherPlayer(game, "lam");
        using var away = new OtherPlayer(game, "loc");
        other.Emit("join-market-area");
        away.Emit("join-market-area");
        // This player moves to area 3, so it must not hear chat from the area where the others
        // stay.
        away.Emit("change-market-area", new { areaId = 3 });
        away.WaitFor("change-market-area");
        var player = MarketTests.EnterMarket(game, "mai");
        player.WaitFor("Lv.1 lam");

        player.Run("click UIChatWordSpace/btnIconChat");
        Assert.Contains("UIChatWordSpace/panelChat/inputChat [input]", player.Run("show"));
        // An empty submit comes before the text; the Single below shows that it sent nothing.
        player.Run("submit UIChatWordSpace/panelChat/inputChat");
        player.Run("type UIChatWordSpace/panelChat/inputChat " + Long);
        player.Run("click UIChatWordSpace/panelChat/btnSend");
        var screen = player.WaitFor("ItemChatWorldSpace/txtContent");
        // The bubble holds the first 50 characters and its line ends right after them.
        Assert.Contains("txtContent: " + Long[..50] + "\n", screen);
        Assert.DoesNotContain("panelChat", screen);
        var heard = other.WaitFor("chat-area");
        Assert.Contains("\"userName\":\"mai\"", heard);
        Assert.Contains("\"message\":\"" + Long[..50] + "\"", heard);
        Assert.Single(other.Got("chat-area"));
        Assert.Empty(away.Got("chat-area"));

        other.Emit("chat-area", new { message = "chao mai" });
        player.WaitFor("txtContent: chao mai");
    }

    [Fact]
    public void WorldChatReachesEveryone()
    {
        using var other = new OtherPlayer(game, "nam");
        var player = game.MainScreen("oanh");
        player.WaitFor("UIChatAll/iconChat");
        other.Emit("chat-all", new { message = "xin chao" });
        // World messages show the sender's name in a colored tag, and the newest goes into
        // uIMessage3.
        player.WaitFor("uIMessage3/messageText: <color=#57f542>nam@</color>: xin chao");

        player.Run("click UIChatAll.OnSubmitInputField chào cả nhà");
        other.WaitFor("chat-all", "oanh");
        player.WaitFor("uIMessage3/messageText: <color=#57f542>oanh@</color>: chào cả nhà");
        player.Run("click UIMain/UIChatAll/scaleInOutChat");
        // After the chat is enlarged, the earlier message sits in uIMessage2.
        Assert.Contains("uIMessage2/messageText: <color=#57f542>nam@</color>: xin chao", player.Run("show"));
        foreach (var m in new[] { "tin1", "tin2", "tin3" })
            other.Emit("chat-all", new { message = m });
        player.WaitFor("nam@</color>: tin1");
        // After 1.5 seconds the last of the three is still not shown, while tin1 already is.
        player.Run("wait 1.5");
        Assert.DoesNotContain("tin3", player.Run("show"));

        player.Run("click UIMain/UIChatAll/iconChat");
        var screen = player.WaitFor("[UIChatAllFullScreen]");
        Assert.Contains("nam@</color>: xin chao", screen);
        Assert.DoesNotContain("UIChatAll/", screen);
        player.Run("click UIChatAllFullScreen/btnSend");
        player.Run("type UIChatAllFullScreen/inputMessage " + Long);
        player.Run("click UIChatAllFullScreen/btnSend");
        other.WaitFor("chat-all", Long[..50] + "\"");
        // The empty send reached no one: other counts 6 chat-all events, its own 4 plus the
        // player's 2.
        Assert.Equal(6, other.Got("chat-all").Count);
        player.WaitFor("oanh@</color>: " + Long[..50] + "\n");
        player.Run("click UIChatAllFullScreen/btnClose");
        screen = player.WaitFor("UIChatAll/iconChat");
        Assert.DoesNotContain("[UIChatAllFullScreen]", screen);
    }
}
