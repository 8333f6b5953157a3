/*
 * Checks the daily check-in popup against CheckInApi's records for the current UTC month. today
 * and days come from UtcNow, so the expected rows, rewards and progress bar follow the real
 * calendar; branches skip the late check-in on the first of the month and the look at tomorrow on
 * its last day.
 */
using System;
using System.Globalization;
using System.Linq;
using GameServer;
using Xunit;

[Collection("game")]
public class CheckInTests
{
    private readonly GameFixture game;
    /// <summary>
    /// Day of the month, starting at 1; the screen's list uses today - 1 as its index.
    /// </summary>
    private readonly int today = DateTime.UtcNow.Day;
    private readonly int days = DateTime.DaysInMonth(DateTime.UtcNow.Year, DateTime.UtcNow.Month);

    public CheckInTests(GameFixture game) => this.game = game;


    /// <summary>The lines of one day of the check-in list on the screen.</summary>
    private static string Day(string screen, int day) =>
        string.Join("\n", screen.Split('\n').Where(l => l.Contains($"/UIDay[{day - 1}]/")));

    /// <summary>
    /// The bar's fill is done days over days in the month, e.g. 1 of 30 gives 0.03, formatted with
    /// the invariant culture so the decimal point does not follow the machine's culture.
    /// </summary>
    private string Bar(int done) => "processSlider [bar]: " + ((float)done / days).ToString("0.##", CultureInfo.InvariantCulture);

    private static void Open(Player player, int day) => player.Run($"click UIDiemDanh/contentDays/UIDay[{day - 1}]/buttonClick");

    [Fact]
    public void CheckingInTodayALateDayAndAMilestone()
    {
        var player = game.MainScreen("diemdanh");
        var character = game.CharacterOf("diemdanh");
        player.WaitFor("[UICotTruyenMoDau]");
        player.Run("click UICotTruyenMoDau/btnClose");
        player.WaitFor("Hôm nay");
        // Today's check-in is free and gives DayReward(today).
        Open(player, today);
        var confirm = player.WaitFor("[UIXacNhanDiemDanh]");
        Assert.Contains("txtBtnConfirm: Nhận Quà", confirm);
        Assert.Contains($"UIXacNhanDiemDanh/txtQuantity: {CheckInApi.DayReward(today).quantity}\n", confirm);
        player.Run("click UIXacNhanDiemDanh/btnConfirm");
        var screen = player.WaitFor("Đã điểm danh");
        Assert.Contains("Đã điểm danh", Day(screen, today));
        Assert.Contains(Bar(1), screen);
        var done = new[] { today };

        if (today > 1)
        {
            // A past day can be made up for 5 diamonds.
            Open(player, today - 1);
            confirm = player.WaitFor("Điểm Danh Bù");
            Assert.Contains("txtBtnConfirm: diamond 5", confirm);
            Assert.Contains($"UIXacNhanDiemDanh/txtQuantity: {CheckInApi.DayReward(today - 1).quantity}\n", confirm);
            player.Run("click UIXacNhanDiemDanh/btnConfirm");
            Assert.Contains("Đã điểm danh", Day(player.WaitFor(Bar(2)), today - 1));
            done = new[] { today, today - 1 };
        }
        // A day already done, and one still to come.
        foreach (var day in today < days ? new[] { today, today + 1 } : new[] { today })
        {
            Open(player, day);
            Assert.Contains("txtBtnConfirm: Done", player.Run("show"));
            player.Run("click UIXacNhanDiemDanh/btnConfirm");
            Assert.DoesNotContain("[UIXacNhanDiemDanh]", player.Run("show"));
        }
        Assert.Equal(done.Length, CheckInApi.Month(character).Done.Count);

        // Days checked in on earlier visits reach the first milestone.
        for (int day = 1; CheckInApi.Month(character).Done.Count < 7; day++)
            CheckInApi.Month(character).Done.TryAdd(day, "earlier");
        player.Run("click UIDiemDanh/point7Days/btnPoint");
        Assert.Contains("Nhận quà thành công", player.WaitFor("Nhận quà thành công"));
        player.Run("click UIThongBao/btnClose");
        // Once claimed, the milestone button stays disabled.
        Assert.Contains("point7Days/btnPoint [button, disabled]", player.WaitFor("[button, disabled]"));

        player.Run("click UIDiemDanh/btnClose");
        // Starts from 1000 gold and 50 diamonds, less 5 when the late day was bought, then adds
        // each done day's gold or diamond reward.
        int gold = 1000, diamond = done.Length == 2 ? 45 : 50;
        foreach (var reward in done.Select(CheckInApi.DayReward))
        {
            gold += reward.reward_type == "gold" ? reward.quantity : 0;
            diamond += reward.reward_type == "diamond" ? reward.quantity : 0;
        }
        screen = player.WaitFor("goldUI/txtValue: " + gold.ToStringN0());
        Assert.Contains("dianomdUI/txtValue: " + diamond.ToStringN0(), screen);
        // The 7-day milestone gave one trunk-bac, which brings the trunk button onto the main
        // screen.
        Assert.Equal(1, character.Trunks["trunk-bac"]);
        Assert.Contains("TrunkManager/ButtonTrunk", screen);
    }

    [Fact]
    public void RefusalsShowTheServersMessage()
    {
        var player = game.MainScreen("diemdanhbu");
        player.WaitFor("Hôm nay");
        // The milestone is refused before 7 days are done.
        player.Run("click UIDiemDanh/point7Days/btnPoint");
        Assert.Contains("Cần điểm danh đủ 7 ngày", player.WaitFor("Cần điểm danh"));
        player.Run("click UIThongBao/btnClose");

        if (today > 1)
        {
            var character = game.CharacterOf("diemdanhbu");
            // With no diamonds, making up day 1 is refused and no day is recorded.
            character.diamond = 0;
            Open(player, 1);
            player.Run("click UIXacNhanDiemDanh/btnConfirm");
            Assert.Contains("Không đủ kim cương", player.WaitFor("Không đủ kim cương"));
            Assert.Empty(CheckInApi.Month(character).Done);
        }
    }
}
