/*
 * Checks the four event popups against the server's event data: titles and countdowns, task and
 * pass rewards, a collect task, the experience ranking, and the world boss with its point
 * exchanges. EventList waits until all four event buttons are listed, reward claims go through the
 * UIXacNhanQua confirmation and the UITrunkAni reveal, and results are read both from the screen
 * and from the character on the server.
 */
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

[Collection("game")]
public class EventTests
{
    private readonly GameFixture game;

    public EventTests(GameFixture game) => this.game = game;


    /// <summary>The main screen with the event buttons listed (task, collect, rank, world boss: the server's order).</summary>
    private Player EventList(string user)
    {
        // Waiting for the fourth button means the whole list from the server is shown.
        var player = game.MainScreen(user);
        player.WaitFor("SuKienManager/BtnSuKien[3]");
        return player;
    }

    /// <summary>
    /// Polls the screen every 50 ms for up to 10 seconds until the text is gone and returns the
    /// last screen either way, leaving the check to the caller.
    /// </summary>
    private static string WaitForNot(Player player, string text)
    {
        var end = System.DateTime.UtcNow.AddSeconds(10);
        string screen;
        while ((screen = player.Run("show")).Contains(text) && System.DateTime.UtcNow < end)
            System.Threading.Thread.Sleep(50);
        return screen;
    }

    /// <summary>Confirms the open UIXacNhanQua and closes the reveal (UITrunkAni: one tap stops it, one closes).</summary>
    private static string ConfirmAndReveal(Player player)
    {
        // The returned screen is the one captured when the reveal opened, before the closing taps,
        // so callers can read the revealed quantity.
        player.Run("click UIXacNhanQua/btnConfirm");
        var screen = player.WaitFor("[UITrunkAni]");
        player.Run("click UITrunkAni/btnClose");
        player.Run("click UITrunkAni/btnClose");
        return screen;
    }

    [Fact]
    public void EventButtonsOpenThePopupOfTheirTypeWithTitleAndCountdown()
    {
        var player = EventList("sk_list");
        // Popup types and titles follow the button order that EventList waits for.
        var popups = new[] { ("UISuKien", "Nhiệm vụ đón Tết"), ("UISuKienThuThap", "Thu thập Bánh Chưng"),
            ("UISuKienRanking", "Đua top kinh nghiệm"), ("UISuKienDanhBoss", "Đánh Boss Chằn Tinh") };
        for (int i = 0; i < popups.Length; i++)
        {
            var (popup, title) = popups[i];
            player.Run($"click UIMain/SuKienManager/BtnSuKien[{i}]");
            var screen = player.WaitFor($"{popup}/txtTime");
            Assert.StartsWith($"[{popup}]", screen);
            Assert.Contains($"{popup}/txtTitle: {title}", screen);
            // The countdown must start with 6 days; capturing it and waiting until that exact text
            // is gone shows the clock is ticking.
            var time = Regex.Match(screen, $@"{popup}/txtTime: (6d \d+h \d+m \d+s)").Groups[1].Value;
            Assert.NotEmpty(time);
            Assert.DoesNotContain(time, WaitForNot(player, time));
            player.Run($"click {popup}/btnClose");
        }
    }

    [Fact]
    public void TaskRewardsPassLockAndPassPurchase()
    {
        var player = EventList("sk_task");
        var c = game.CharacterOf("sk_task");
        player.Run("click UIMain/SuKienManager/BtnSuKien[0]");
        player.WaitFor("UIItemTask[2]/taskNameText");
        const string task0 = "UISuKien/taskParent/UIItemTask[0]";

        // Task 0's free reward is 150 experience: from level 1 it reaches level 2 with 50 left,
        // consistent with the 100 per level on the main screen.
        player.Run($"click {task0}/uiReward/btnClick");
        Assert.Contains("UIXacNhanQua/txtQuantity: 150", player.Run("show"));
        Assert.Contains("UITrunkAni/itemAvatar/txtQuantity: 150", ConfirmAndReveal(player));
        Assert.Contains($"{task0}/uiReward/objCheck: Đã nhận", player.WaitFor($"{task0}/uiReward/objCheck"));
        Assert.Equal((2, 50L), (c.level, c.experience));

        // Before the pass is bought its reward is refused and nothing is recorded as claimed.
        player.Run($"click {task0}/uiPass/btnClick");
        player.Run("click UIXacNhanQua/btnConfirm");
        Assert.Contains("Bạn chưa mở khoá pass", player.WaitFor("Bạn chưa mở khoá pass"));
        player.Run("click UIThongBao/btnClose");
        Assert.Empty(c.Events.Values.SelectMany(s => s.RewardedPass));

        var pass = game.Server.State.Events[0].pass;
        c.diamond = 10;
        // The pass costs 30 diamonds, so 10 is refused.
        player.Run("click UISuKien/btnActivatePass");
        Assert.Contains("UIXacNhanQua/txtBtnConfirm: diamond 30", player.Run("show"));
        player.Run("click UIXacNhanQua/btnConfirm");
        Assert.Contains("Không đủ kim cương", player.WaitFor("Không đủ kim cương"));
        player.Run("click UIThongBao/btnClose");
        // Switching the pass to money shows the unpaid message; the finally block restores diamond
        // so the later purchase and other tests see the normal cost.
        pass.require_type = "money";
        try
        {
            player.Run("click UISuKien/btnActivatePass");
            player.Run("click UIXacNhanQua/btnConfirm");
            Assert.Contains("Chưa thanh toán", player.WaitFor("Chưa thanh toán"));
            player.Run("click UIThongBao/btnClose");
        }
        finally
        {
            pass.require_type = "diamond";
        }
        Assert.DoesNotContain(c.Events.Values, s => s.ActivePass);

        // With 50 diamonds the purchase succeeds, leaves 20, and the lock icons go away.
        c.diamond = 50;
        player.Run("click UISuKien/btnActivatePass");
        player.Run("click UIXacNhanQua/btnConfirm");
        player.WaitFor("Mua pass thành công");
        player.Run("click UIThongBao/btnClose");
        var screen = WaitForNot(player, "objLock");
        Assert.DoesNotContain("btnActivatePass", screen);
        Assert.Equal(20, c.diamond);

        // Task 0's pass reward is 10 diamonds, taking 20 to 30.
        player.Run($"click {task0}/uiPass/btnClick");
        Assert.Contains("UITrunkAni/itemAvatar/txtQuantity: 10", ConfirmAndReveal(player));
        Assert.Contains($"{task0}/uiPass/objCheck: Đã nhận", player.WaitFor($"{task0}/uiPass/objCheck"));
        Assert.Equal(30, c.diamond);
    }

    [Fact]
    public void CollectTaskShowsProgressAndGivesItsRewardOnce()
    {
        var player = EventList("sk_collect");
        var c = game.CharacterOf("sk_collect");
        // Five Banh Chung are given under the lock: all of task 0 (5 of 5) and a quarter of task 1
        // (5 of 20).
        lock (game.Server.State)
            Rewards.AddItem(c, EventSeed.BanhChung, 5);
        player.Run("click UIMain/SuKienManager/BtnSuKien[1]");
        const string row = "UISuKienThuThap/taskParent/UIItemTaskCollect";
        var screen = player.WaitFor($"{row}[1]/uiProcessTask");
        Assert.Contains($"{row}[0]/uiProcessTask/txtValue: 5/5", screen);
        Assert.Contains($"{row}[1]/uiProcessTask/txtValue: 5/20", screen);
        Assert.Contains($"{row}[0]/uiReward/quantityText: 300", screen);

        var gold = c.gold;
        // Claiming task 0 adds 300 gold on the server.
        player.Run($"click {row}[0]/uiReward/btnClick");
        Assert.Contains("UITrunkAni/itemAvatar/txtQuantity: 300", ConfirmAndReveal(player));
        Assert.Equal(gold + 300, c.gold);

        player.Run("click UISuKienThuThap/btnClose");
        player.Run("click UIMain/SuKienManager/BtnSuKien[1]");
        player.WaitFor($"{row}[0]/uiReward/objCheck: Đã nhận");
        // Reopened, the task shows as claimed, and a second claim is refused with gold unchanged.
        player.Run($"click {row}[0]/uiReward/btnClick");
        player.Run("click UIXacNhanQua/btnConfirm");
        Assert.Contains("Nhiệm vụ đã nhận quà", player.Run("show"));
        Assert.Equal(gold + 300, c.gold);
    }

    [Fact]
    public void RankingListsTheServersOrderAndThePlayersRank()
    {
        EventList("sk_top");
        var top = game.CharacterOf("sk_top");
        // Level 30 puts sk_top above sk_rank, with expected points of 50 × 30 × 29 = 43500.
        top.level = 30;
        var player = EventList("sk_rank");
        player.Run("click UIMain/SuKienManager/BtnSuKien[2]");
        var screen = player.WaitFor("UISuKienRanking/txtCurrentRank");
        // The second wait makes sure the player's own row has arrived before the rows are parsed.
        screen = player.WaitFor("textUserName: sk_rank");

        // Since .* stops at a line end, rank, name and points must sit on three consecutive lines;
        // the optional index lets a row without [n] match.
        var rows = Regex.Matches(screen, @"UIItemLeaderBoard(?:\[\d+\])?/txtRankNumber: (\d+)\n.*textUserName: (\S+)\n.*textPoint: (\d+)");
        var names = rows.Select(m => m.Groups[2].Value).ToList();
        var points = rows.Select(m => int.Parse(m.Groups[3].Value)).ToList();
        // Ranks must run 1, 2, 3 and on in screen order, with points sorted high to low.
        Assert.Equal(Enumerable.Range(1, rows.Count).Select(i => i.ToString()), rows.Select(m => m.Groups[1].Value));
        Assert.Equal(points.OrderByDescending(p => p), points);
        Assert.True(names.IndexOf("sk_top") < names.IndexOf("sk_rank"));
        Assert.Equal(50 * 30 * 29, points[names.IndexOf("sk_top")]);
        Assert.Contains($"UISuKienRanking/txtCurrentRank: {names.IndexOf("sk_rank") + 1}", screen);
    }

    [Fact]
    public void WorldBossPointsExchangesAndFight()
    {
        var player = EventList("sk_boss");
        var c = game.CharacterOf("sk_boss");
        var boss = game.Server.State.Boss;
        // The world boss is shared server state, so its HP is read at the start rather than
        // assumed.
        var hp = boss.hp;
        player.Run("click UIMain/SuKienManager/BtnSuKien[3]");
        var screen = player.WaitFor("UISuKienDanhBoss/bossHP/txtValue");
        Assert.Contains($"UISuKienDanhBoss/bossHP/txtValue: {hp}/20000", screen);
        Assert.Contains("UISuKienDanhBoss/txtPoint: 0", screen);
        Assert.Contains("UIRewardChangePoint[2]/quantityText: 100", screen);

        // Exchange 0 needs 10 points and the character has 0.
        player.Run("click UISuKienDanhBoss/changePointParent/UIRewardChangePoint[0]");
        player.Run("click UIXacNhanQua/btnConfirm");
        Assert.Contains("Không đủ điểm: cần 10, bạn có 0", player.WaitFor("Không đủ điểm"));
        player.Run("click UIThongBao/btnClose");

        player.Run("click UISuKienDanhBoss/btnDanhBoss");
        Assert.Contains("UIInAttack/sliderHP_Enemy/txtValue: 1000/1000", player.WaitFor("[UIInAttack]", 30));
        player.WaitFor("txtTurn: 1/200", 30);
        GameServer.Match m;
        lock (game.Server.State)
        {
            m = game.Server.State.Matches.Single(x => x.Sides[0].Character == c);
            // Lowering the boss side to 100 under the lock lets one drag win the fight.
            m.Sides[1].Health = 100;
        }
        Assert.Equal("boss", m.Mode);
        player.Run($"down UIInAttack/boardGame/tfBoardGame/cellPrefabs[{m.Board[0, 0]}] 0 0");
        player.Run($"enddrag UIInAttack/boardGame/tfBoardGame/cellPrefabs[{m.Board[0, 0]}] 100 0");
        player.WaitFor("[UIThangTran]");
        player.Run("click UIThangTran/btnClose");
        player.WaitFor("[UIMain]");

        var diamond = c.diamond;
        player.Run("click UIMain/SuKienManager/BtnSuKien[3]");
        player.WaitFor("UISuKienDanhBoss/txtPoint: 100");
        // The win gives 100 points, and the world boss loses 1000, the fight's full enemy HP shown
        // at the start, although that side stood at 100 when it fell.
        screen = player.WaitFor($"UISuKienDanhBoss/bossHP/txtValue: {hp - 1000}/20000");
        Assert.Contains($"UISuKienDanhBoss/bossHP/txtValue: {hp - 1000}/20000", screen);
        Assert.Contains("UISuKienDanhBoss/txtPoint: 100", screen);
        // Exchange 1 costs 30 points (100 to 70) and gives 20 diamonds.
        player.Run("click UISuKienDanhBoss/changePointParent/UIRewardChangePoint[1]");
        player.Run("click UIXacNhanQua/btnConfirm");
        Assert.Contains("Đổi điểm thành công", player.WaitFor("Đổi điểm thành công"));
        Assert.Contains("UISuKienDanhBoss/txtPoint: 70", player.WaitFor("UISuKienDanhBoss/txtPoint: 70"));
        Assert.Equal(diamond + 20, c.diamond);
    }
}
