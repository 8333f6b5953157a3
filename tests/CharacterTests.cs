/*
 * Checks the character picker, the creation screen and the main screen against the server's
 * accounts, characters, sessions and hub sockets. game.MainScreen opens the main screen for a
 * user's character, NewPlayer starts a client, and LoginTests' SignUp and SignIn reach the picker
 * from the login screen. Tests change server state directly and expect the client to show the
 * change.
 */
using System.Linq;
using Xunit;

[Collection("game")]
public class CharacterTests
{
    private readonly GameFixture game;

    public CharacterTests(GameFixture game) => this.game = game;


    [Fact]
    public void PickingACharacterSelectsItAndClosingThePickerSignsOut()
    {
        var player = game.MainScreen("chon");
        var character = game.CharacterOf("chon");
        Assert.Contains("Lv.1", player.Run("show"));
        // On the main screen, both a hub socket and the client's session are bound to the chosen
        // character.
        Assert.Contains(game.Server.Hub.Sockets, s => s.CharacterId == character.character_id);
        Assert.Equal(character.character_id, game.Server.State.FindSession(AuthenticationService.GetAccessToken()).CharacterId);

        // Restarting the client opens the picker without a new sign-in, and the picker lists the
        // one character and no second.
        player = game.NewPlayer(restart: true);
        var picker = player.WaitFor("Cấp: 1");
        Assert.Contains("itemChonNhanVats[0]/txtLv: Cấp: 1 - ", picker);
        Assert.DoesNotContain("itemChonNhanVats[1]/txtLv", picker);
        player.Run("click UIChonNhanVat/btnClose");
        Assert.StartsWith("[UILogin]", player.WaitFor("[UILogin]"));
        // Closing the picker signs out, leaving the stored refresh token empty.
        Assert.Equal("", AuthenticationService.LoadRefreshToken());
    }

    [Fact]
    public void CreatingACharacterCyclesTheChoicesAndShowsRefusals()
    {
        var player = game.NewPlayer();
        LoginTests.SignUp(player, "tao", "matkhau");
        player.WaitFor("[UIThongBao]");
        player.Run("click UIThongBao/btnClose");
        LoginTests.SignIn(player, "tao", "matkhau");
        // Slot 0 is empty for a new account, so clicking it opens character creation.
        player.Run("click UIChonNhanVat/itemChonNhanVats[0]/btnClick");
        var first = player.WaitFor("txtTrangBi");
        // One click each on class, hair and equipment moves every choice to its next option, and
        // the class becomes Lôi tộc.
        player.Run("click UITaoNhanVat.ClickClass");
        player.Run("click UITaoNhanVat.ClickToc");
        player.Run("click UITaoNhanVat.ClickTrangBi");
        var next = player.Run("show");
        Assert.NotEqual(Line(first, "txtToc"), Line(next, "txtToc"));
        Assert.NotEqual(Line(first, "txtTrangBi"), Line(next, "txtTrangBi"));
        Assert.Contains("txtClass: Lôi tộc", next);

        // Pressing a skill button shows its notice while it is held, and releasing closes the
        // notice.
        player.Run("down UITaoNhanVat/btnSkills[0] 0 0");
        Assert.StartsWith("[UIThongBao]", player.Run("show"));
        player.Run("up UITaoNhanVat/btnSkills[0] 0 0");
        Assert.StartsWith("[UITaoNhanVat]", player.Run("show"));

        player.Run("click UITaoNhanVat.ClickCreate");
        Assert.Contains("Cấp: 1 - Lôi tộc", player.WaitFor("Cấp: 1"));

        // Two more characters made elsewhere fill the account; the picker still shows a free slot.
        var account = game.Server.State.FindAccount("tao").user_id;
        for (int i = 0; i < 2; i++)
            game.Server.State.Characters[System.Guid.NewGuid().ToString()] = new GameServer.Character { user_id = account, Class = "HOA" };
        player.Run("click UIChonNhanVat/itemChonNhanVats[1]/btnClick");
        player.WaitFor("txtTrangBi");
        player.Run("click UITaoNhanVat.ClickCreate");
        Assert.Contains("tối đa 3 nhân vật", player.WaitFor("tối đa"));
    }

    /// <summary>
    /// Returns the first screen line containing the name followed by a colon; First throws when
    /// there is none.
    /// </summary>
    private static string Line(string screen, string name) => screen.Split('\n').First(l => l.Contains(name + ":"));

    [Fact]
    public void MainScreenShowsTheCharacterAndFollowsItsChanges()
    {
        var player = game.MainScreen("chinh");
        // Waiting for the map marker makes sure the main screen and its check-in popup have
        // loaded.
        var screen = player.WaitFor("marker at HOA_LU");
        Assert.Contains("[UIDiemDanh]", screen);
        var character = game.CharacterOf("chinh");
        Assert.Contains($"UIMain/sliderHP/txtValue: {character.hp}/{character.max_hp}", screen);
        // Amounts show with dots between thousands, so 1000 gold reads 1.000.
        Assert.Contains("UIMain/goldUI/txtValue: 1.000", screen);
        Assert.Contains("UIMain/dianomdUI/txtValue: 50", screen);
        Assert.Contains("marker at HOA_LU", screen);
        // While lives remain, no refill countdown is shown.
        Assert.DoesNotContain("txtTimeAddHeart", screen);

        // With no lives and a refill 10 minutes ahead, the screen picks up the new gold after the
        // check-in closes and counts down from 10:00 or a few seconds less.
        character.gold = 2500;
        character.resurrection_times = 0;
        character.time_resurrection = System.DateTime.Now.AddMinutes(10).ToString("o");
        player.Run("click UIDiemDanh/btnClose");
        screen = player.WaitFor("2.500");
        Assert.Contains("UIMain/goldUI/txtValue: 2.500", screen);
        Assert.Matches(@"txtTimeAddHeart: (09:5\d|10:00)", player.WaitFor("txtTimeAddHeart"));

        // With no lives, searching opens a notice instead of matchmaking.
        player.Run("click UIMain.ClickTimTran");
        Assert.StartsWith("[UIThongBao]", player.Run("show"));
        Assert.DoesNotContain("[UIMatchMaking]", player.Run("show"));
    }

    [Fact]
    public void SigningOutFromTheGameReturnsToThePicker()
    {
        var player = game.MainScreen("dangxuat");
        // Today's check-in on the first visit: the second visit of the day opens no check-in.
        player.WaitFor("Hôm nay");
        // The check-in list is zero-based, so today's entry has index Day - 1.
        player.Run($"click UIDiemDanh/contentDays/UIDay[{System.DateTime.UtcNow.Day - 1}]/buttonClick");
        player.WaitFor("[UIXacNhanDiemDanh]");
        player.Run("click UIXacNhanDiemDanh/btnConfirm");
        player.WaitFor("Đã điểm danh");
        player.Run("click UIDiemDanh/btnClose");
        var account = game.Server.State.FindAccount("dangxuat").user_id;
        // SpinUntil waits up to 10 seconds for the account's socket to connect; after sign-out
        // every socket of the account must be gone.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => game.Server.Hub.Sockets.Any(s => s.AccountId == account), 10000));
        player.Run("click UIMain.ClickAvatar");
        player.WaitFor("[UISetting]");
        player.Run("click UISetting/logoutButton/btnItem");
        var screen = player.WaitFor("[UIChonNhanVat]");
        Assert.StartsWith("[UIChonNhanVat]", screen);
        Assert.DoesNotContain("[UIMain]", screen);
        Assert.DoesNotContain("[MapCotTruyen]", screen);
        // After sign-out, the picker is the only pooled popup.
        Assert.Equal(new[] { "UIChonNhanVat" }, PopupManager.listPool.Keys);
        Assert.Contains("Cấp: 1", player.WaitFor("Cấp: 1"));
        Assert.True(System.Threading.SpinWait.SpinUntil(() => game.Server.Hub.Sockets.All(s => s.AccountId != account), 10000));

        player.Run("click UIChonNhanVat/itemChonNhanVats[0]/btnClick");
        // Choosing the character again reaches the map without the check-in, since today is
        // already done.
        Assert.DoesNotContain("[UIDiemDanh]", player.WaitFor("marker at"));
    }
}
