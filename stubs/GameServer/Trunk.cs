// Part of the game server's stand-in: the character's chests (/trunk/listTrunk).
using System.Text.Json.Serialization;

namespace GameServer;

public sealed partial class Character
{
    /// <summary>Chest id to how many the character holds.</summary>
    [JsonIgnore] public Dictionary<string, int> Trunks = new();
}

public static class TrunkApi
{
    public static void Map(WebApplication app)
    {
        // Answers [list, count] as the client reads it (the chest list is element 0).
        app.Get("/trunk/listTrunk", r =>
        {
            var list = r.Character.Trunks
                .Where(t => t.Value > 0)
                .Select(t => new { trunk = Catalog.FindTrunk(t.Key), quantity = t.Value })
                .ToList();
            return new object[] { list, list.Count };
        });
    }
}
