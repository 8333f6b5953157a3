// Part of the game server's stand-in: matchmaking and the battle board (socket events find-match,
// cancel-join-match, join-match, select-support-item, play-bot, time-match). No match-3 engine: a
// swap inside the shown board (rows 0-8) clears the two cells, the cells above fall, new ones fill
// the column from the top, and the mover deals a fixed damage. A bot answers with a swap of its own.
// Other handlers (map-match, fight-boss) start a match against their own bot with Battle.AgainstBot.
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer;

/// <summary>A bot side: botInfo as the client reads it, and its fighting values.</summary>
public sealed class Bot
{
    public string bot_id;
    public string name;
    public string avatar;
    public int level = 1;
    public int iq_level = 1;
    [JsonIgnore] public int Health = 500;
    [JsonIgnore] public int MaxHealth = 500;
    [JsonIgnore] public int MaxMana = 100;
}

public sealed class Fighter
{
    /// <summary>The socket id, or "BOT".</summary>
    public string Key;
    public GameSocket Socket;
    public Character Character;
    public int Health, MaxHealth, Mana, MaxMana;
    public bool Joined;
    /// <summary>The chosen support items: item id to what is left.</summary>
    public Dictionary<string, int> Supports = new();
    /// <summary>Support items used in this turn: item id to times used.</summary>
    public Dictionary<string, int> Using = new();
    /// <summary>What a win gives (END_MATCH endInfo); a caller's `ended` may add to it.</summary>
    public int Gold = 50, Exp = 20;
    public List<(ItemDef Item, int Quantity)> Collected = new() { (Catalog.FindItem("support-hp"), 1) };
}

public sealed class Match
{
    public string RoomId = Api.NewId();
    public string Mode;
    public Bot Bot;
    public Fighter[] Sides;
    public int[,] Board = new int[18, 8];
    public int InTurn;
    /// <summary>0 during the opening (before the first turn), then the turn number.</summary>
    public int TurnNo;
    public bool Started, Over;
    /// <summary>Runs before END_MATCH is sent, with whether the first side won.</summary>
    public Action<Match, bool> Ended;
    internal int Version;
    internal SocketHub Hub;

    public Fighter Other(Fighter f) => Sides[0] == f ? Sides[1] : Sides[0];
}

public sealed partial class State
{
    public List<Match> Matches { get; } = new();
    public List<GameSocket> Searching { get; } = new();
}

public static class Battle
{
    public const int SwapDamage = 100, SwapMana = 10, Rows = 9;
    public static double BotWaitSeconds = 3, CountFrom = 7, OpeningSeconds = 5, TurnSeconds = 10, BotSeconds = 1.5;

    public static readonly List<Bot> Bots = new()
    {
        new Bot { bot_id = "bot-ech", name = "Ếch Tinh", avatar = "Ech" },
        new Bot { bot_id = "bot-soi", name = "Sói Xám", avatar = "Soi", level = 2, iq_level = 2, Health = 600, MaxHealth = 600 },
    };

    /// <summary>The heal or mana that a support item gives.</summary>
    private static readonly Dictionary<string, (int Health, int Mana)> Effects = new()
    {
        ["support-hp"] = (200, 0),
        ["support-mp"] = (0, 50),
    };

    public static void Map(SocketHub hub)
    {
        hub.On("find-match", (socket, _) => Find(hub, socket));
        hub.On("cancel-join-match", (socket, body) => Cancel(hub, socket, (string)body?["roomId"]));
        hub.On("join-match", (socket, body) => Join(Of(hub, socket, (string)body?["roomId"]), socket));
        hub.On("select-support-item", (socket, body) => SelectItems(Of(hub, socket), socket, body));
        hub.On("play-bot", (socket, body) => Play(Of(hub, socket), socket, body));
        hub.Disconnected += socket =>
        {
            hub.State.Searching.Remove(socket);
            var m = Of(hub, socket);
            if (m != null && m.Started) End(m, m.Other(Side(m, socket)));
            else if (m != null) Cancel(hub, socket, m.RoomId);
        };
    }

    /// <summary>
    /// A match of the socket's character against `bot` in `mode` ("bot", "map", "boss"); returns the
    /// match-found payload, which the caller sends under its own event. The player's join-match runs
    /// the countdown and the battle; `ended` runs before END_MATCH.
    /// </summary>
    public static object AgainstBot(SocketHub hub, GameSocket socket, Bot bot, string mode, Action<Match, bool> ended = null)
    {
        Leave(hub, socket);
        var m = new Match
        {
            Hub = hub, Mode = mode, Bot = bot, Ended = ended,
            Sides = new[] { Human(hub, socket), new Fighter { Key = "BOT", Health = bot.Health, MaxHealth = bot.MaxHealth, MaxMana = bot.MaxMana, Joined = true } },
        };
        hub.State.Matches.Add(m);
        return Found(m);
    }

    private static Fighter Human(SocketHub hub, GameSocket socket)
    {
        var c = hub.State.CharacterNow(socket.CharacterId);
        return new Fighter { Key = socket.Id, Socket = socket, Character = c, Health = c.hp, MaxHealth = c.max_hp, Mana = c.mp, MaxMana = c.max_mp };
    }

    private static Match Of(SocketHub hub, GameSocket socket, string roomId = null) =>
        hub.State.Matches.FirstOrDefault(m => (roomId == null || m.RoomId == roomId) && m.Sides.Any(f => f.Socket == socket));

    private static Fighter Side(Match m, GameSocket socket) => m.Sides.First(f => f.Socket == socket);

    /// <summary>Drops the socket's search and the match it has not started yet (a new search replaces them).</summary>
    private static void Leave(SocketHub hub, GameSocket socket)
    {
        hub.State.Searching.Remove(socket);
        var pending = Of(hub, socket);
        if (pending != null && !pending.Started)
            hub.State.Matches.Remove(pending);
    }

    private static void Find(SocketHub hub, GameSocket socket)
    {
        Leave(hub, socket);
        var skipped = socket.Data.GetValueOrDefault("skipped") as HashSet<string> ?? new();
        var other = hub.State.Searching.FirstOrDefault(s => s.CharacterId != socket.CharacterId && !skipped.Contains(s.CharacterId)
            && !(s.Data.GetValueOrDefault("skipped") as HashSet<string> ?? new()).Contains(socket.CharacterId));
        if (other == null)
        {
            hub.State.Searching.Add(socket);
            hub.Later(TimeSpan.FromSeconds(BotWaitSeconds), () =>
            {
                if (hub.State.Searching.Remove(socket))
                    socket.Emit("match-found", AgainstBot(hub, socket, Bots[Random.Shared.Next(Bots.Count)], "bot"));
            });
            return;
        }
        hub.State.Searching.Remove(other);
        var m = new Match { Hub = hub, Mode = "pvp", Sides = new[] { Human(hub, other), Human(hub, socket) } };
        hub.State.Matches.Add(m);
        foreach (var f in m.Sides)
            f.Socket.Emit("match-found", Found(m));
    }

    private static object Found(Match m) => new { roomId = m.RoomId, matchInfo = Info(m) };

    private static object Info(Match m) => new
    {
        mode = m.Mode,
        botInfo = m.Bot,
        players = m.Sides.ToDictionary(f => f.Key, f => (object)new
        {
            inTurn = m.Sides[m.InTurn] == f,
            health = f.Health,
            mana = f.Mana,
            maxHealth = f.MaxHealth,
            maxMana = f.MaxMana,
            itemSupports = Supports(f),
            extraInfo = f.Character == null ? null : new { name = m.Hub.State.Accounts[f.Character.user_id].user_name, f.Character.items },
        }),
    };

    private static List<object> Supports(Fighter f) => f.Supports.Select(s => (object)new
    {
        itemId = s.Key,
        avatar = Catalog.FindItem(s.Key).Level(1).avatar,
        remaningQuantity = s.Value,
    }).ToList();

    private static Dictionary<string, object> Status(Match m) => m.Sides.ToDictionary(f => f.Key, f => (object)new
    {
        health = f.Health,
        mana = f.Mana,
        maxHealth = f.MaxHealth,
        maxMana = f.MaxMana,
        inTurn = m.Sides[m.InTurn] == f,
        itemSupports = Supports(f),
        itemSupportsUsing = f.Using.ToDictionary(u => u.Key, u => new { avatar = Catalog.FindItem(u.Key).Level(1).avatar, numberUsed = u.Value }),
    });

    private static void Send(Match m, string name, object payload, Fighter only = null)
    {
        foreach (var f in m.Sides.Where(f => f.Socket != null && (only == null || f == only)))
            f.Socket.Emit(name, payload);
    }

    /// <summary>A play-bot event: its type, the board's actor and the players' status, plus `extra`.</summary>
    private static void Event(Match m, string type, Fighter actor, JsonObject extra = null, Fighter only = null)
    {
        var payload = extra ?? new JsonObject();
        payload["type"] = type;
        payload["from"] = actor.Key;
        payload["data"] ??= new JsonObject();
        payload["data"]["actor"] = actor.Key;
        payload["playerStatus"] = System.Text.Json.JsonSerializer.SerializeToNode(Status(m), Api.Json);
        Send(m, "play-bot", payload, only);
    }

    private static void Cancel(SocketHub hub, GameSocket socket, string roomId)
    {
        hub.State.Searching.Remove(socket);
        var m = Of(hub, socket, roomId);
        if (m == null || m.Started)
            return;
        hub.State.Matches.Remove(m);
        var other = m.Other(Side(m, socket));
        if (other.Character != null)
            ((HashSet<string>)(socket.Data.TryGetValue("skipped", out var s) ? s : socket.Data["skipped"] = new HashSet<string>())).Add(other.Character.character_id);
        Send(m, "cancel-join-match", new { roomId = m.RoomId });
    }

    private static void Join(Match m, GameSocket socket)
    {
        if (m == null || m.Started)
            return;
        Side(m, socket).Joined = true;
        if (m.Sides.Any(f => !f.Joined))
            return;
        m.Started = true;
        for (int r = 0; r < 18; r++)
            for (int c = 0; c < 8; c++)
                m.Board[r, c] = Random.Shared.Next(6);
        Send(m, "join-match", new { data = new { Type = "MATCH_INFO", matchInfo = Info(m) } });
        for (int i = 0; i <= CountFrom; i++)
        {
            var value = (int)CountFrom - i;
            m.Hub.Later(TimeSpan.FromSeconds(i), () => Send(m, "join-match", new { data = new { Type = "COUNT_DOWN", value } }));
        }
        m.Hub.Later(TimeSpan.FromSeconds(CountFrom + 1), () =>
        {
            if (m.Over)
                return;
            var board = Enumerable.Range(0, 18).Select(r => Enumerable.Range(0, 8).Select(c => m.Board[r, c]).ToArray()).ToArray();
            Send(m, "start-match", new { matchInfo = Info(m), data = board });
            Timer(m, OpeningSeconds);
        });
    }

    private static void SelectItems(Match m, GameSocket socket, JsonNode body)
    {
        if (m == null || m.TurnNo > 0)
            return;
        var f = Side(m, socket);
        f.Supports.Clear();
        foreach (var node in body?["items"] as JsonArray ?? new JsonArray())
        {
            var box = f.Character.Inventory.Find(b => b.item_id == (string)node?["itemId"] && b.item.type == "SUPPORT" && b.quantity > 0);
            if (box != null)
                f.Supports[box.item_id] = box.quantity;
        }
        Send(m, "select-support-item", new { players = m.Sides.ToDictionary(x => x.Key, x => new { itemSupports = Supports(x) }) });
    }

    /// <summary>The turn's time: when it runs out, the opening gives way to the first turn, and a turn passes to the other side.</summary>
    private static void Timer(Match m, double seconds)
    {
        var version = ++m.Version;
        m.Hub.Later(TimeSpan.FromSeconds(seconds), () =>
        {
            if (m.Over || m.Version != version)
                return;
            if (m.TurnNo == 0)
                m.TurnNo = 1;
            else
                Pass(m);
            Send(m, "time-match", new { type = "TIME_OUT", playerStatus = Status(m) });
            NextTurn(m);
        });
    }

    private static void Pass(Match m)
    {
        m.Sides[m.InTurn].Using.Clear();
        m.InTurn = 1 - m.InTurn;
        m.TurnNo++;
    }

    /// <summary>Starts the clock of the side in turn, or lets the bot play.</summary>
    private static void NextTurn(Match m)
    {
        if (m.Sides[m.InTurn].Socket != null)
        {
            Timer(m, TurnSeconds);
            return;
        }
        var version = ++m.Version;
        m.Hub.Later(TimeSpan.FromSeconds(BotSeconds), () =>
        {
            if (m.Over || m.Version != version)
                return;
            int r = Random.Shared.Next(Rows), c = Random.Shared.Next(7);
            var (r2, c2) = r + 1 < Rows && Random.Shared.Next(2) == 0 ? (r + 1, c) : (r, c + 1);
            var bot = m.Sides[m.InTurn];
            var move = new JsonObject { ["row1"] = r, ["col1"] = c, ["row2"] = r2, ["col2"] = c2 };
            Event(m, "BOT_MOVE", bot, new JsonObject { ["move"] = move });
            Swap(m, bot, r, c, r2, c2);
        });
    }

    private static void Play(Match m, GameSocket socket, JsonNode body)
    {
        if (m == null || !m.Started || m.Over)
            return;
        var f = Side(m, socket);
        bool inTurn = m.Sides[m.InTurn] == f;
        if (body?["move"] is JsonObject move)
        {
            int r1 = (int)move["row1"], c1 = (int)move["col1"], r2 = (int)move["row2"], c2 = (int)move["col2"];
            bool ok = inTurn && m.TurnNo > 0 && Math.Abs(r1 - r2) + Math.Abs(c1 - c2) == 1
                && new[] { r1, r2 }.All(r => r >= 0 && r < Rows) && new[] { c1, c2 }.All(c => c >= 0 && c < 8);
            if (!ok)
            {
                Event(m, "INVALID_MOVE", f, new JsonObject { ["data"] = new JsonObject { ["move"] = move.DeepClone() } }, f);
                if (inTurn && m.TurnNo > 0)
                    Event(m, "CONTINUE_TURN", f, new JsonObject { ["data"] = new JsonObject { ["remainingTurn"] = 1 } });
                return;
            }
            if (m.Other(f).Socket != null)
                Event(m, "BOT_MOVE", f, new JsonObject { ["move"] = move.DeepClone() }, m.Other(f));
            Swap(m, f, r1, c1, r2, c2);
        }
        else if (body?["skill"] is JsonObject skillNode)
        {
            var skill = Catalog.Skills.FirstOrDefault(s => s.skill_id == (string)skillNode["id"] && f.Character.SkillLevels.ContainsKey(s.skill_id));
            var level = skill?.skill_level_info.First(l => l.level == f.Character.SkillLevels[skill.skill_id]);
            string error = !inTurn ? "Chưa đến lượt của bạn" : skill == null ? "Không có kỹ năng này"
                : f.Mana < level.stat.mana_usage ? "Không đủ năng lượng" : null;
            if (error != null)
            {
                Event(m, "SKILL_TRIGGER_START", f, new JsonObject { ["error"] = true, ["message"] = error }, f);
                return;
            }
            f.Mana -= level.stat.mana_usage;
            var cells = Enumerable.Range(0, 8).Select(c => (0, c)).ToList();
            Event(m, "SKILL_TRIGGER_START", f, new JsonObject { ["name"] = skill.name, ["matches"] = Cells(cells) });
            var refills = Clear(m, f, cells);
            Hit(m.Other(f), level.stat.damage);
            Event(m, "SKILL_TRIGGER", f, new JsonObject { ["matches"] = Cells(cells), ["refillItems"] = refills });
            Event(m, "SKILL_TRIGGER_END", f);
            if (!Finish(m, f))
            {
                m.TurnNo = Math.Max(m.TurnNo, 1);
                Event(m, "CONTINUE_TURN", f, new JsonObject { ["data"] = new JsonObject { ["remainingTurn"] = 1 } });
                Timer(m, TurnSeconds);
            }
        }
        else if (body?["itemSupport"] is JsonObject itemNode)
        {
            var id = (string)itemNode["itemSupportId"];
            var box = f.Character.Inventory.Find(b => b.item_id == id && b.item.type == "SUPPORT" && b.quantity > 0);
            if (!inTurn || box == null || f.Supports.GetValueOrDefault(id) <= 0)
            {
                Event(m, "ITEM_SUPPORT_START", f, new JsonObject { ["error"] = true, ["message"] = inTurn ? "Hết vật phẩm" : "Chưa đến lượt của bạn" }, f);
                return;
            }
            if (--box.quantity == 0)
                f.Character.Inventory.Remove(box);
            f.Supports[id]--;
            f.Using[id] = f.Using.GetValueOrDefault(id) + 1;
            var (health, mana) = Effects.GetValueOrDefault(id);
            f.Health = Math.Min(f.MaxHealth, f.Health + health);
            f.Mana = Math.Min(f.MaxMana, f.Mana + mana);
            Event(m, "ITEM_SUPPORT_START", f);
            Event(m, "ITEM_SUPPORT_END", f);
        }
    }

    private static JsonArray Cells(List<(int R, int C)> cells) =>
        new(new JsonArray(cells.Select(x => (JsonNode)new JsonObject { ["r"] = x.R, ["c"] = x.C }).ToArray()));

    /// <summary>A swap: MATCHES (the two cells cleared and refilled, the hit), then the turn ends.</summary>
    private static void Swap(Match m, Fighter f, int r1, int c1, int r2, int c2)
    {
        var cells = new List<(int, int)> { (r1, c1), (r2, c2) };
        var refills = Clear(m, f, cells);
        Hit(m.Other(f), SwapDamage);
        f.Mana = Math.Min(f.MaxMana, f.Mana + SwapMana);
        Event(m, "MATCHES", f, new JsonObject { ["matches"] = Cells(cells), ["refillItems"] = refills });
        if (Finish(m, f))
            return;
        Pass(m);
        Event(m, "FINISH_TURN", f);
        NextTurn(m);
    }

    private static void Hit(Fighter f, int damage) => f.Health = Math.Max(0, f.Health - damage);

    /// <summary>Clears the cells (gold and experience cells count for the side), drops the cells above and fills each column from the top.</summary>
    private static JsonArray Clear(Match m, Fighter f, List<(int R, int C)> cells)
    {
        var refills = new JsonArray();
        foreach (var column in cells.GroupBy(x => x.C))
        {
            int c = column.Key;
            var cleared = column.Select(x => x.R).Distinct().ToList();
            foreach (var r in cleared)
            {
                if (m.Board[r, c] == 4) f.Gold += 10;
                if (m.Board[r, c] == 5) f.Exp += 10;
            }
            var kept = Enumerable.Range(0, 18).Where(r => !cleared.Contains(r)).Select(r => m.Board[r, c]).ToList();
            for (int r = 0; r < 18; r++)
            {
                if (r < kept.Count)
                    m.Board[r, c] = kept[r];
                else
                {
                    m.Board[r, c] = Random.Shared.Next(6);
                    refills.Add(new JsonObject { ["r"] = r, ["c"] = c, ["t"] = m.Board[r, c] });
                }
            }
        }
        return refills;
    }

    /// <summary>When the other side has no health left: FINISH_TURN, then END_MATCH; true then.</summary>
    private static bool Finish(Match m, Fighter f)
    {
        if (m.Other(f).Health > 0)
            return false;
        Event(m, "FINISH_TURN", f);
        End(m, f);
        return true;
    }

    /// <summary>The winner gets its gold, experience and items; a losing character loses a heart.</summary>
    private static void End(Match m, Fighter winner)
    {
        m.Over = true;
        m.Hub.State.Matches.Remove(m);
        m.Ended?.Invoke(m, winner == m.Sides[0]);
        var loser = m.Other(winner);
        if (winner.Character != null)
        {
            Rewards.Give(winner.Character, new Reward { reward_type = "gold", quantity = winner.Gold });
            Rewards.Give(winner.Character, new Reward { reward_type = "exp", quantity = winner.Exp });
            foreach (var (item, quantity) in winner.Collected)
                Rewards.AddItem(winner.Character, item, quantity);
        }
        if (loser.Character != null)
            State.LoseHeart(loser.Character);
        var endInfo = new JsonObject
        {
            [winner.Key] = System.Text.Json.JsonSerializer.SerializeToNode(new
            {
                status = "win",
                gold = winner.Gold,
                experience = winner.Exp,
                collectedItems = winner.Collected.Select(x => new { quantity = x.Quantity, item = x.Item, item_level_info = x.Item.Level(1) }),
            }, Api.Json),
            [loser.Key] = new JsonObject { ["status"] = "lose", ["gold"] = 0, ["experience"] = 0, ["collectedItems"] = new JsonArray() },
        };
        Event(m, "END_MATCH", winner, new JsonObject { ["data"] = new JsonObject { ["endInfo"] = endInfo } });
    }
}
