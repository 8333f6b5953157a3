// Part of the game server's stand-in: what a reward gives and what a price takes, shared by every
// family that hands out rewards (check-in, shop, chests, battles, story, events).
namespace GameServer;

public static class Rewards
{
    /// <summary>Gives the reward to the character: gold, diamonds, experience, an item or a chest.</summary>
    public static void Give(Character c, Reward reward)
    {
        switch (reward.reward_type)
        {
            case "gold": c.gold += reward.quantity; break;
            case "diamond": c.diamond += reward.quantity; break;
            case "exp": c.GainExperience(reward.quantity); break;
            case "trunk":
                c.Trunks[reward.trunk.trunk_id] = c.Trunks.GetValueOrDefault(reward.trunk.trunk_id) + reward.quantity;
                break;
            case "item": AddItem(c, reward.item, reward.quantity, reward.level_item_info?.level_number ?? 1); break;
        }
    }

    /// <summary>Adds to the box of the same item and level that is not worn, or to a new box.</summary>
    public static Box AddItem(Character c, ItemDef def, int quantity, int level = 1)
    {
        var box = c.Inventory.Find(b => b.item_id == def.item_id && b.level_number == level && !b.in_use);
        if (box == null)
            c.Inventory.Add(box = new Box(def) { level_number = level, quantity = 0 });
        box.quantity += quantity;
        return box;
    }

    /// <summary>Takes a price in "gold" or "diamond"; refuses (400) when the character can't pay and
    /// answers unpaid (402) for real money, which only a test may mark paid.</summary>
    public static void Take(Character c, string type, int amount)
    {
        if (type == "money")
            throw Api.Fail(402, "Chưa thanh toán");
        if ((type == "diamond" ? c.diamond : c.gold) < amount)
            throw Api.Fail(400, type == "diamond" ? "Không đủ kim cương" : "Không đủ vàng");
        if (type == "diamond") c.diamond -= amount; else c.gold -= amount;
    }
}

public sealed partial class Character
{
    /// <summary>Adds experience, levelling up (repeatedly) as each level's bar fills.</summary>
    public void GainExperience(long amount)
    {
        experience += amount;
        while (experience >= level_class_info.max_experience)
        {
            experience -= level_class_info.max_experience;
            level++;
        }
    }
}
