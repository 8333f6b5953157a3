// Part of the game server's stand-in: the world boss event (GET /bot/{id}, /event/exchangeBossReward,
// socket fight-boss): one boss whose HP all characters wear down, a battle against up to FightHealth
// of it, and points for the damage dealt that buy rewards.
namespace GameServer;

public sealed class BossDef
{
    public string bot_id = "boss-chan-tinh";
    public string type = "boss";
    public string name = "Chằn Tinh";
    public int level = 10;
    public string bot_class = "HOA";
    public int hp = 20000;
    public int max_hp = 20000;
    public int mp = 100;
    public int max_mp = 100;
    public int damage = 80;
    public int armor = 30;
    public int critical_rate = 5;
    public string avatar = "chan_tinh";
}

public sealed partial class State
{
    public BossDef Boss { get; } = new();
}

public static class WorldBoss
{
    /// <summary>The damage dealt to the boss that earns one point.</summary>
    public const int DamagePerPoint = 10;
    /// <summary>The most of the boss's HP that one fight puts on the board.</summary>
    public const int FightHealth = 1000;

    public static EventDef Event(DateTime start, DateTime end) => new()
    {
        event_type = "world_boss", description = "Đánh Boss Chằn Tinh", avatar = "su_kien_boss", Start = start, End = end,
        meta = new EventMeta { bot_id = "boss-chan-tinh" },
        Tasks =
        {
            new TaskDef
            {
                task_name = "Đổi điểm Boss",
                reward = new Reward
                {
                    reward_type = "gold", quantity = 0,
                    reward_exchange = new()
                    {
                        new RewardExchange { reward_type = "gold", quantity = 500, require_quantity = 10 },
                        new RewardExchange { reward_type = "diamond", quantity = 20, require_quantity = 30 },
                        new RewardExchange { reward_type = "trunk", quantity = 1, require_quantity = 100, trunk = Catalog.FindTrunk("trunk-vang") },
                    },
                },
            },
        },
    };

    public static void Map(WebApplication app, SocketHub hub)
    {
        hub.On("fight-boss", (socket, body) =>
        {
            var (c, boss) = (hub.State.CharacterNow(socket.CharacterId), hub.State.Boss);
            var e = hub.State.Events.FirstOrDefault(e => e.event_id == (string)body?["fromEvent"] && e.Open && c.Events.ContainsKey(e.event_id));
            if (e == null || e.meta.bot_id != boss.bot_id || (string)body?["botId"] != boss.bot_id || boss.hp <= 0)
            {
                socket.Emit("exception", new { message = boss.hp <= 0 ? "Boss đã bị tiêu diệt" : "Không tìm thấy Boss" });
                return;
            }
            var health = Math.Min(boss.hp, FightHealth);
            var bot = new Bot { bot_id = boss.bot_id, name = boss.name, avatar = boss.avatar, level = boss.level, Health = health, MaxHealth = health };
            socket.Emit("fight-boss", Battle.AgainstBot(hub, socket, bot, "boss", (m, won) =>
            {
                var dealt = health - m.Sides[1].Health;
                boss.hp -= dealt;
                c.Events[e.event_id].Point += dealt / DamagePerPoint;
            }));
        });

        app.Get("/bot/{id}", r =>
        {
            r.Authorize();
            var id = r.Http.Request.RouteValues["id"]?.ToString();
            return id == r.State.Boss.bot_id ? r.State.Boss : throw Api.Fail(404, "Không tìm thấy Boss");
        });

        app.Post("/event/exchangeBossReward", r =>
        {
            var c = r.Character;
            var (taskId, exchangeId) = (r.Text("task_id"), r.Text("reward_exchange_id"));
            var e = r.State.Events.FirstOrDefault(e => e.Open && c.Events.ContainsKey(e.event_id) && e.Tasks.Any(t => t.task_id == taskId))
                ?? throw Api.Fail(404, "Không tìm thấy sự kiện");
            var x = e.Tasks.First(t => t.task_id == taskId).reward.reward_exchange?.FirstOrDefault(x => x.reward_exchange_id == exchangeId)
                ?? throw Api.Fail(404, "Không tìm thấy phần thưởng");
            var s = c.Events[e.event_id];
            if (s.Point < x.require_quantity)
                throw Api.Fail(400, $"Không đủ điểm: cần {x.require_quantity}, bạn có {s.Point}");
            s.Point -= x.require_quantity;
            var reward = new Reward { reward_type = x.reward_type, quantity = x.quantity, item = x.item, level_item_info = x.level_item_info, trunk = x.trunk };
            Rewards.Give(c, reward);
            return new { rewards = new[] { reward } };
        });
    }
}
