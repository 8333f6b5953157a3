// Part of the game server's stand-in: the seeded events and their tasks (/event/getEvent,
// /event/getReward, /event/buyPass) and the ranking of a "rank" event (/event/leaderBoard,
// /event/rankingInfo).
using System.Text.Json.Serialization;

namespace GameServer;

public sealed partial class EventDef
{
    public Pass pass;
    [JsonIgnore] public List<TaskDef> Tasks = new();
    /// <summary>The character's points shown as its progress (and ranked by a "rank" event).</summary>
    [JsonIgnore] public Func<Character, CharacterEventState, int> Points = (c, s) => s.Point;

    public bool Open => Start <= DateTime.UtcNow && DateTime.UtcNow < End;
}

/// <summary>A task of an event: done once Progress reaches Max; claiming gives the reward, and the
/// pass reward too while the character's pass is open.</summary>
public sealed class TaskDef
{
    public string task_id = Api.NewId();
    public string task_name;
    public Reward reward;
    public Pass pass;
    public int Max = 1;
    public Func<Character, int> Progress = _ => 1;

    /// <summary>The client's Task for one character.</summary>
    public object View(Character c, CharacterEventState s) => new
    {
        task_id,
        task_name,
        status = s.Rewarded.Contains(task_id) ? "rewarded" : Progress(c) >= Max ? "done" : "doing",
        is_rewarded = s.Rewarded.Contains(task_id),
        is_rewarded_pass = s.RewardedPass.Contains(task_id),
        collected = Math.Min(Progress(c), Max),
        max = Max,
        reward,
        pass,
    };
}

public sealed class RewardExchange
{
    public string reward_exchange_id = Api.NewId();
    public string reward_type;
    public int quantity;
    public int require_quantity;
    public ItemDef item;
    public LevelItemInfo level_item_info;
    public TrunkDef trunk;
}

public sealed partial class CharacterEventState
{
    public HashSet<string> Rewarded = new();
    public HashSet<string> RewardedPass = new();
}

public static class EventSeed
{
    public static readonly ItemDef BanhChung = Catalog.FindItem("banh-chung");

    /// <summary>One event of each kind, open from a day ago for a week.</summary>
    public static List<EventDef> All()
    {
        var start = DateTime.UtcNow.Date.AddDays(-1);
        var end = start.AddDays(8);
        return new()
        {
            new EventDef
            {
                event_type = "task", description = "Nhiệm vụ đón Tết", avatar = "su_kien_tet", Start = start, End = end,
                pass = new Pass { require_type = "diamond", require_quantity = 30 },
                Tasks =
                {
                    new TaskDef { task_name = "Tham gia sự kiện", reward = new Reward { reward_type = "exp", quantity = 150 }, pass = PassOf(Reward.Diamond(10)) },
                    new TaskDef { task_name = "Đạt cấp 2", Max = 2, Progress = c => c.level, reward = Item(BanhChung, 5), pass = PassOf(Reward.Trunk("trunk-dong", 1)) },
                    new TaskDef { task_name = "Có 5000 vàng", Max = 5000, Progress = c => c.gold, reward = Reward.Diamond(20), pass = PassOf(Reward.Gold(500)) },
                },
            },
            new EventDef
            {
                event_type = "collect", description = "Thu thập Bánh Chưng", avatar = "su_kien_thu_thap", Start = start, End = end,
                Tasks =
                {
                    new TaskDef { task_name = "Thu thập 5 Bánh Chưng", Max = 5, Progress = Count(BanhChung), reward = Reward.Gold(300) },
                    new TaskDef { task_name = "Thu thập 20 Bánh Chưng", Max = 20, Progress = Count(BanhChung), reward = Reward.Trunk("trunk-bac", 1) },
                },
            },
            new EventDef
            {
                event_type = "rank", description = "Đua top kinh nghiệm", avatar = "su_kien_dua_top", Start = start, End = end,
                Points = (c, s) => (int)(50L * c.level * (c.level - 1) + c.experience),
            },
            WorldBoss.Event(start, end),
        };
    }

    public static Reward Item(ItemDef def, int n) =>
        new() { reward_type = "item", quantity = n, item = def, level_item_info = def.Level(1) };

    public static Pass PassOf(Reward r) => new()
    {
        pass_type = r.reward_type, pass_quantity = r.quantity, item = r.item, level_item_info = r.level_item_info, trunk = r.trunk,
    };

    private static Func<Character, int> Count(ItemDef def) =>
        c => c.Inventory.Where(b => b.item_id == def.item_id).Sum(b => b.quantity);
}

public static class EventTaskApi
{
    public static void Map(WebApplication app)
    {
        app.Get("/event/getEvent", r =>
        {
            var (e, c) = Joined(r, r.Query("event_id"));
            return EventApi.View(e, c);
        });

        app.Post("/event/getReward", r =>
        {
            var c = r.Character;
            var id = r.Text("task_id");
            var e = r.State.Events.FirstOrDefault(e => e.Tasks.Any(t => t.task_id == id) && c.Events.ContainsKey(e.event_id))
                ?? throw Api.Fail(404, "Không tìm thấy nhiệm vụ");
            var (task, s) = (e.Tasks.First(t => t.task_id == id), c.Events[e.event_id]);
            if (!e.Open)
                throw Api.Fail(400, "Sự kiện đã kết thúc");
            if (task.Progress(c) < task.Max)
                throw Api.Fail(400, "Nhiệm vụ chưa hoàn thành");
            var rewards = new List<Reward>();
            if (s.Rewarded.Add(id))
                rewards.Add(task.reward);
            if (s.ActivePass && task.pass != null && s.RewardedPass.Add(id))
            {
                var p = task.pass;
                rewards.Add(new Reward { reward_type = p.pass_type, quantity = p.pass_quantity, item = p.item, level_item_info = p.level_item_info, trunk = p.trunk });
            }
            if (rewards.Count == 0)
                throw Api.Fail(400, "Nhiệm vụ đã nhận quà");
            rewards.ForEach(x => Rewards.Give(c, x));
            return new { rewards };
        });

        app.Post("/event/buyPass", r =>
        {
            var (e, c) = Joined(r, r.Text("event_id"));
            var s = c.Events[e.event_id];
            if (e.pass == null)
                throw Api.Fail(400, "Sự kiện không có pass");
            if (s.ActivePass)
                throw Api.Fail(400, "Bạn đã mở khoá pass");
            Rewards.Take(c, e.pass.require_type, e.pass.require_quantity);
            s.ActivePass = true;
            return new { message = "ok" };
        });

        app.Get("/event/leaderBoard", r => new
        {
            leaderboard = Ranking(r).Select(x => new
            {
                user = new { r.State.Accounts[x.c.user_id].user_name, r.State.Accounts[x.c.user_id].avatar },
                point = x.point,
            }).ToList(),
        });

        app.Get("/event/rankingInfo", r =>
        {
            var ranking = Ranking(r);
            return new { ranking = ranking.FindIndex(x => x.c == r.Character) + 1, total = ranking.Count };
        });
    }

    /// <summary>The open event and the character, who must have joined it (syncEvent).</summary>
    public static (EventDef, Character) Joined(Req r, string eventId)
    {
        var c = r.Character;
        var e = r.State.Events.FirstOrDefault(e => e.event_id == eventId && e.Open && c.Events.ContainsKey(e.event_id))
            ?? throw Api.Fail(404, "Không tìm thấy sự kiện");
        return (e, c);
    }

    /// <summary>The event's characters, most points first (earlier joiners first on a tie).</summary>
    private static List<(Character c, int point)> Ranking(Req r)
    {
        var (e, _) = Joined(r, r.Query("event_id"));
        return r.State.Characters.Values.Where(c => c.Events.ContainsKey(e.event_id))
            .Select(c => (c, point: e.Points(c, c.Events[e.event_id])))
            .OrderByDescending(x => x.point).ThenBy(x => x.c.created_at).ToList();
    }
}
