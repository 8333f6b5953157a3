// Part of the game server's stand-in: the daily check-in of the current (UTC) month
// (/event/getDailyCheckInList): each day's reward, its check-in id once done, the price of a late
// check-in, and the 7, 15 and 30 day milestones); checking in today (/event/checkinDaily), a late
// check-in of an earlier day for its price (/event/buyCheckinDaily), a milestone's reward
// (/event/getRewardCheckPoint).
using System.Text.Json.Serialization;

namespace GameServer;

public sealed class CheckInMonth
{
    /// <summary>"yyyy-MM", UTC.</summary>
    public string Month;
    /// <summary>Day of the month to its check-in id.</summary>
    public Dictionary<int, string> Done = new();
    public List<CheckPointState> Points = new();
}

public sealed class CheckPointState
{
    public string Id = Api.NewId();
    public int Point;
    public bool Claimed;
}

public sealed partial class Character
{
    [JsonIgnore] public CheckInMonth CheckIn;
}

public static class CheckInApi
{
    public static readonly int[] Milestones = { 7, 15, 30 };

    public static void Map(WebApplication app)
    {
        app.Get("/event/getDailyCheckInList", r =>
        {
            var month = Month(r.Character);
            var now = DateTime.UtcNow;
            var days = DateTime.DaysInMonth(now.Year, now.Month);
            return new
            {
                daily_datas = Enumerable.Range(1, days).Select(day => new
                {
                    date = day,
                    reward = DayReward(day),
                    pass = LatePrice(day),
                    character_check_in_date = new
                    {
                        character_check_in_date_id = month.Done.GetValueOrDefault(day),
                        date = day,
                    },
                }).ToList(),
                status_check_points = month.Points.Select(p => new
                {
                    character_check_point_id = p.Id,
                    status = Status(month, p),
                    check_point = new { point = p.Point },
                }).ToList(),
            };
        });

        app.Post("/event/checkinDaily", r => CheckIn(r.Character, DateTime.UtcNow.Day));

        app.Post("/event/buyCheckinDaily", r =>
        {
            var c = r.Character;
            var day = r.Int("date");
            if (day < 1 || day >= DateTime.UtcNow.Day)
            {
                throw Api.Fail(400, "Chỉ điểm danh bù được những ngày đã qua trong tháng");
            }
            if (Month(c).Done.ContainsKey(day))
            {
                throw Api.Fail(400, "Ngày này đã điểm danh rồi");
            }
            var price = LatePrice(day);
            Rewards.Take(c, price.require_type, price.require_quantity);
            return CheckIn(c, day);
        });

        app.Post("/event/getRewardCheckPoint", r =>
        {
            var c = r.Character;
            var month = Month(c);
            var id = r.Text("character_check_point_id");
            var point = month.Points.Find(p => p.Id == id) ?? throw Api.Fail(404, "Không tìm thấy mốc điểm danh");
            if (point.Claimed)
            {
                throw Api.Fail(400, "Đã nhận quà mốc này rồi");
            }
            if (month.Done.Count < point.Point)
            {
                throw Api.Fail(400, $"Cần điểm danh đủ {point.Point} ngày để nhận quà");
            }
            point.Claimed = true;
            var reward = PointReward(point.Point);
            Rewards.Give(c, reward);
            return new { message = "Nhận quà thành công", reward };
        });
    }

    private static object CheckIn(Character c, int day)
    {
        var month = Month(c);
        if (month.Done.ContainsKey(day))
        {
            throw Api.Fail(400, "Hôm nay bạn đã điểm danh rồi");
        }
        month.Done[day] = Api.NewId();
        var reward = DayReward(day);
        Rewards.Give(c, reward);
        return new { message = "Điểm danh thành công", reward };
    }

    /// <summary>A milestone gives a silver chest at 7 days, a gold one at 15, 100 diamonds at 30.</summary>
    public static Reward PointReward(int point) =>
        point == 7 ? Reward.Trunk("trunk-bac", 1) : point == 15 ? Reward.Trunk("trunk-vang", 1) : Reward.Diamond(100);

    /// <summary>The character's check-ins of this month, started afresh when the month changes.</summary>
    public static CheckInMonth Month(Character c)
    {
        var month = DateTime.UtcNow.ToString("yyyy-MM");
        if (c.CheckIn?.Month != month)
        {
            c.CheckIn = new CheckInMonth { Month = month };
            c.CheckIn.Points.AddRange(Milestones.Select(p => new CheckPointState { Point = p }));
        }
        return c.CheckIn;
    }

    /// <summary>"checked" once claimed, "available" once that many days are done, else "locked".</summary>
    public static string Status(CheckInMonth month, CheckPointState p) =>
        p.Claimed ? "checked" : month.Done.Count >= p.Point ? "available" : "locked";

    /// <summary>A bronze chest every 7th day, 10 diamonds every 5th, gold the other days (more each week).</summary>
    public static Reward DayReward(int day) =>
        day % 7 == 0 ? Reward.Trunk("trunk-dong", 1)
        : day % 5 == 0 ? Reward.Diamond(10)
        : Reward.Gold(100 * ((day - 1) / 7 + 1));

    /// <summary>A day missed is checked in late for 5 diamonds; the pass gives the day's reward.</summary>
    public static Pass LatePrice(int day)
    {
        var reward = DayReward(day);
        return new Pass
        {
            pass_type = reward.reward_type,
            pass_quantity = reward.quantity,
            require_type = "diamond",
            require_quantity = 5,
            trunk = reward.trunk,
        };
    }
}
