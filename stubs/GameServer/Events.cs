// Part of the game server's stand-in: the events a character takes part in (/event/syncEvent,
// /event/getListEvent), and the reward and pass shapes that events and the daily check-in share.
using System.Text.Json.Serialization;

namespace GameServer;

/// <summary>The client's Reward: what a task, a check-in day or an exchange gives.</summary>
public sealed class Reward
{
    public string reward_type;
    public int quantity;
    public ItemDef item;
    public LevelItemInfo level_item_info;
    public TrunkDef trunk;
    public List<RewardExchange> reward_exchange;

    public static Reward Gold(int n) => new() { reward_type = "gold", quantity = n };

    public static Reward Diamond(int n) => new() { reward_type = "diamond", quantity = n };

    public static Reward Trunk(string trunkId, int n) =>
        new() { reward_type = "trunk", quantity = n, trunk = Catalog.FindTrunk(trunkId) };
}

/// <summary>The client's Pass: what it gives (pass_type, pass_quantity) and what it costs (require_*).</summary>
public sealed class Pass
{
    public string pass_type;
    public int pass_quantity;
    public string require_type;
    public int require_quantity;
    public ItemDef item;
    public LevelItemInfo level_item_info;
    public TrunkDef trunk;
}

/// <summary>An event of the game; serialized as the client's EventModel.</summary>
public sealed partial class EventDef
{
    public string event_id = Api.NewId();
    public string event_type;
    public string description;
    public string avatar;
    public EventMeta meta = new();
    [JsonIgnore] public DateTime Start;
    [JsonIgnore] public DateTime End;
}

public sealed class EventMeta
{
    public string bot_id;
}

/// <summary>A character's part in one event.</summary>
public sealed partial class CharacterEventState
{
    public string EventId;
    public bool ActivePass;
    public int Point;
}

public sealed partial class State
{
    public List<EventDef> Events { get; } = EventSeed.All();
}

public sealed partial class Character
{
    [JsonIgnore] public Dictionary<string, CharacterEventState> Events = new();
}

public static class EventApi
{
    public static void Map(WebApplication app)
    {
        app.Post("/event/syncEvent", r =>
        {
            var character = r.Character;
            var now = DateTime.UtcNow;
            foreach (var e in r.State.Events.Where(e => e.Start <= now && now < e.End))
            {
                if (!character.Events.ContainsKey(e.event_id))
                {
                    character.Events[e.event_id] = new CharacterEventState { EventId = e.event_id };
                }
            }
            return new { message = "ok", count = character.Events.Count };
        });

        app.Get("/event/getListEvent", r =>
        {
            var character = r.Character;
            var now = DateTime.UtcNow;
            return new
            {
                character_events = r.State.Events
                    .Where(e => e.Start <= now && now < e.End && character.Events.ContainsKey(e.event_id))
                    .Select(e => View(e, character))
                    .ToList(),
            };
        });

        CheckInApi.Map(app);
    }

    /// <summary>The client's CharacterEvent for one event.</summary>
    public static object View(EventDef e, Character c)
    {
        var s = c.Events[e.event_id];
        return new
        {
            start_date = e.Start.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
            end_date = e.End.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
            active_pass = s.ActivePass,
            progress = new { point = e.Points(c, s) },
            @event = new { e.event_id, e.event_type, e.description, e.avatar, e.meta, e.pass, tasks = e.Tasks.Select(t => t.View(c, s)) },
        };
    }
}
