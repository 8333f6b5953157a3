// Part of the game server's stand-in: the character's inventory (GET /inventory/items).
namespace GameServer;

public static class InventoryApi
{
    public static void Map(WebApplication app)
    {
        app.Get("/inventory/items", r => new { items = r.Character.Inventory });
    }
}
