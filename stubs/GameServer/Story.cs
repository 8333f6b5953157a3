// Part of the game server's stand-in: the story campaign of CotTruyen/Map.cs. Each character keeps
// its step (index_story), its position, the status of the nodes it has been through and the rewards
// still to take; the map's moves (move-map) and battles (map-match) go over the socket.
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServer;

public sealed partial class Character
{
    /// <summary>Node name to "done" (passed, its battle won or its talk held) or "rewarded".</summary>
    [JsonIgnore] public Dictionary<string, string> StoryNodes = new();
    /// <summary>The finished step whose rewards, and whose expanded reward, are still to take (-1: none).</summary>
    [JsonIgnore] public int StoryReward = -1, StoryExpand = -1;
    [JsonIgnore] public int StoryMoves;
}

public static class StoryApi
{
    /// <summary>Every this many moves on the map, a roaming bot stops the marker halfway.</summary>
    public const int RoamingBotEvery = 10;

    /// <summary>Each step's target (CotTruyen.Map.testNodeCotTruyens; "-": the step plays where the marker stands).</summary>
    public static readonly string[] Steps = (
        "HOA_LU KY_BO HOA_LU DAU_TRUONG - HOA_LU DANG_CHAU HOA_LU BINH_KIEU - HOA_LU DUONG_LAM DUONG_LAM " +
        "DUONG_LAM DANG_CHAU - TE_GIANG TE_GIANG DANG_CHAU BAO_DA DO_DONG DO_DONG - DO_DONG DO_DONG DO_DONG " +
        "PHU_LIET PHU_LIET DONG_PHU_LIET DONG_PHU_LIET PHU_LIET O_MAN O_MAN TE_GIANG SIEU_LOAI SIEU_LOAI " +
        "DUONG_XA DUONG_XA SIEU_LOAI TIEN_DU TIEN_DU TIEN_DU BAC_CO_LOA CO_LOA CO_LOA CO_LOA TAM_DAI TAM_DAI " +
        "TAM_DAI KY_BO KY_BO PHONG_CHAU HOI_HO HOI_HO HOI_HO HOA_LU HOA_LU -")
        .Split(' ').Select(s => s == "-" ? "" : s).ToArray();

    /// <summary>Side missions: node to whether it is a battle (else a talk).</summary>
    private static readonly Dictionary<string, bool> Sides = new()
    {
        ["AI_CHAU"] = true, ["BAO_THAI"] = true, ["TRA_HUONG"] = false, ["CHUA"] = true,
        ["BINH_LUC"] = true, ["DONG_LO"] = false, ["CHUA_NUOC_NON"] = false, ["TAM_DAO"] = true,
    };

    /// <summary>The bot of each battle node (story battles of NodeAttack and side battles), and the roaming one.</summary>
    public static readonly Dictionary<string, Bot> Bots = new()
    {
        ["DANG_CHAU"] = Bot("DANG_CHAU", "Phạm Bạch Hổ", "Ech", 2),
        ["DO_DONG"] = Bot("DO_DONG", "Đỗ Cảnh Thạc", "Ech", 3),
        ["O_MAN"] = Bot("O_MAN", "Quân Ô Mạn", "Ech", 4),
        ["CO_LOA"] = Bot("CO_LOA", "Nguyễn Siêu", "Ech", 5),
        ["KY_BO"] = Bot("KY_BO", "Quân Kỳ Bố", "Ech", 6),
        ["HOI_HO"] = Bot("HOI_HO", "Kiều Thuận", "Ech", 7),
        ["HOA_LU"] = Bot("HOA_LU", "Ngô Xương Xí", "Ech", 8),
        ["AI_CHAU"] = Bot("AI_CHAU", "Yêu Quái", "Ech", 2),
        ["BAO_THAI"] = Bot("BAO_THAI", "Lê Hoàn", "Ech", 3),
        ["CHUA"] = Bot("CHUA", "La Hán Trận", "Ech", 3),
        ["BINH_LUC"] = Bot("BINH_LUC", "Nguyễn Ninh", "Ech", 4),
        ["TAM_DAO"] = Bot("TAM_DAO", "Sơn Tinh Tam Đảo", "Ech", 5),
        ["ROAMING"] = Bot("ROAMING", "Sơn Tặc", "Ech", 1),
    };

    /// <summary>Steps fought at their target: the battle must be won before the step ends.</summary>
    private static readonly int[] BattleSteps = { 14, 20, 23, 31, 43, 49, 53, 55 };

    private static Bot Bot(string node, string name, string avatar, int level) => new()
    {
        bot_id = "bot-story-" + node.ToLowerInvariant(), name = name, avatar = avatar, level = level, iq_level = level,
        Health = 300 + 100 * level, MaxHealth = 300 + 100 * level,
    };

    public static List<Reward> StepRewards(int step) => new() { Reward.Gold(100 + 10 * step), new Reward { reward_type = "exp", quantity = 40 } };

    public static List<Reward> ExpandRewards => new() { Reward.Diamond(5) };

    public static List<Reward> SideRewards => new() { Reward.Gold(300), new Reward { reward_type = "exp", quantity = 100 } };

    /// <summary>"active" for the current step's target (until its battle is won) and for side
    /// missions not yet done, else what the node went through.</summary>
    public static string Status(Character c, string node)
    {
        var kept = c.StoryNodes.GetValueOrDefault(node);
        if (Sides.ContainsKey(node))
            return kept ?? "active";
        if (node == Steps[c.index_story])
            return kept == "won" ? kept : "active";
        return kept ?? "inactive";
    }

    /// <summary>A battle won: a side battle is done (its rewards ready for postReward), a story
    /// battle lets its step end, a roaming bot lets the move arrive.</summary>
    private static void Won(Character c, string node, GameSocket socket)
    {
        if (Sides.GetValueOrDefault(node) && Status(c, node) == "active")
            c.StoryNodes[node] = "done";
        else if (node == Steps[c.index_story])
            c.StoryNodes[node] = "won";
        else if (node == "ROAMING")
            c.current_position = socket.Data.GetValueOrDefault("move-to") as string ?? c.current_position;
    }

    private static object Answer(List<Reward> rewards) => new { rewards };

    /// <summary>Ends the expanded reward offered at the body's node (watched or skipped); 400 when none is.</summary>
    private static Character TakeExpand(Req r)
    {
        var c = r.Character;
        if (c.StoryExpand < 0 || Steps[c.StoryExpand] != r.Text("node_name"))
            throw Api.Fail(400, "Không có phần thưởng mở rộng");
        c.StoryExpand = -1;
        return c;
    }

    public static void Map(WebApplication app, SocketHub hub)
    {
        app.Get("/story/info", r =>
        {
            var c = r.Character;
            var node = r.Query("node_name") ?? throw Api.Fail(400, "Thiếu node_name");
            var status = Status(c, node);
            var isStep = node == Steps[c.index_story];
            var info = new JsonObject
            {
                ["character_map_story"] = new JsonObject
                {
                    ["node_name"] = node,
                    ["status"] = status,
                    ["expand_reward_status"] = isStep ? "pending" : "",
                },
            };
            if (isStep || (status != "rewarded" && Sides.ContainsKey(node)))
                info["rewards"] = Json(isStep ? StepRewards(c.index_story) : SideRewards);
            if (isStep)
                info["expand_rewards"] = Json(ExpandRewards);
            if (Bots.TryGetValue(node, out var bot))
                info["botInfo"] = Json(bot);
            return info;
        });

        app.Post("/story/nextStory", r =>
        {
            var c = r.Character;
            var node = r.Text("node_name");
            var step = c.index_story;
            if (r.Int("index_story", -1) != step + 1 || step + 1 >= Steps.Length)
                throw Api.Fail(400, "Sai bước cốt truyện");
            if (Steps[step] != "" && Steps[step] != node)
                throw Api.Fail(400, "Chưa đến nơi của bước cốt truyện");
            if (BattleSteps.Contains(step) && c.StoryNodes.GetValueOrDefault(node) != "won")
                throw Api.Fail(400, "Chưa thắng trận của bước cốt truyện");
            if (Steps[step] != "")
                c.StoryNodes[node] = "done";
            c.StoryReward = c.StoryExpand = Steps[step] == "" ? -1 : step;
            c.index_story = step + 1;
            c.current_position = node;
            return new { c.index_story, c.current_position };
        });

        app.Post("/story/postReward", r =>
        {
            var c = r.Character;
            var node = r.Text("node_name");
            List<Reward> rewards;
            if (Sides.TryGetValue(node, out var battle) && Status(c, node) == (battle ? "done" : "active"))
                rewards = SideRewards;
            else if (c.StoryReward >= 0 && Steps[c.StoryReward] == node)
            {
                rewards = StepRewards(c.StoryReward);
                c.StoryReward = -1;
            }
            else
                throw Api.Fail(400, "Không có phần thưởng để nhận");
            rewards.ForEach(x => Rewards.Give(c, x));
            c.StoryNodes[node] = "rewarded";
            return Answer(rewards);
        });

        app.Post("/story/getExpandReward", r =>
        {
            var c = TakeExpand(r);
            ExpandRewards.ForEach(x => Rewards.Give(c, x));
            return Answer(ExpandRewards);
        });

        app.Post("/story/skipExpandReward", r =>
        {
            TakeExpand(r);
            return new { };
        });

        hub.On("move-map", (socket, payload) => MoveMap(hub, socket, payload));

        hub.On("map-match", (socket, payload) =>
        {
            var c = hub.State.CharacterNow(socket.CharacterId);
            if (c.resurrection_times <= 0)
                throw Api.Fail(400, "Bạn đã hết mạng");
            var (node, bot) = Bots.FirstOrDefault(b => b.Value.bot_id == payload?["botId"]?.ToString());
            if (bot == null)
                throw Api.Fail(404, "Không tìm thấy đối thủ");
            socket.Emit("map-match", Battle.AgainstBot(hub, socket, bot, "map", (m, won) =>
            {
                if (won)
                    Won(c, node, socket);
            }));
        });
    }

    /// <summary>Answers a move with its ends; every RoamingBotEvery-th move meets a roaming bot
    /// halfway (botInfo), else the character now stands at the move's end.</summary>
    public static void MoveMap(SocketHub hub, GameSocket socket, JsonNode payload)
    {
        var c = hub.State.CharacterNow(socket.CharacterId);
        var answer = new JsonObject { ["from"] = payload?["from"]?.ToString(), ["to"] = payload?["to"]?.ToString() };
        if (++c.StoryMoves % RoamingBotEvery == 0)
        {
            answer["botInfo"] = Json(Bots["ROAMING"]);
            socket.Data["move-to"] = answer["to"]?.ToString();
        }
        else
            c.current_position = answer["to"]?.ToString() ?? c.current_position;
        socket.Emit("move-map", answer);
    }

    private static JsonNode Json(object value) => System.Text.Json.JsonSerializer.SerializeToNode(value, Api.Json);
}
