/*
 * Maps reward-like data models to the sprite shown for them, always through the SpriteManager
 * singleton. The three GetIconItem overloads branch on a type string in the same way for Pass,
 * Reward and RewardExchange. GetIconPass picks the icon for a pass's requirement instead. Any
 * unmatched type string returns null.
 */
using UnityEngine;

public class SuKienHelper
{
    public static Sprite GetIconItem(Pass pass)
    {
        switch (pass.PassType)
        {
            case "gold":
                return SpriteManager.instance.sGold;
            case "diamond":
                return SpriteManager.instance.SKimCuong;
            case "item":
                // Only the item case reads nested data. The avatar comes from LevelItemInfo and
                // the sprite category from Item.Type, so both must be filled for an item entry.
                return SpriteManager.instance.GetSprite(pass.LevelItemInfo.Avatar, pass.Item.Type);
            case "trunk":
                return SpriteManager.instance.GetSpriteTrunk(pass.Trunk.Avatar);
        }
        return null;
    }

    public static Sprite GetIconItem(Reward reward)
    {
        switch (reward.RewardType)
        {
            case "gold":
                return SpriteManager.instance.sGold;
            case "diamond":
                return SpriteManager.instance.SKimCuong;
            case "item":
                return SpriteManager.instance.GetSprite(reward.LevelItemInfo.Avatar, reward.Item.Type);
            case "trunk":
                return SpriteManager.instance.GetSpriteTrunk(reward.Trunk.Avatar);
        }
        return null;
    }

    public static Sprite GetIconItem(RewardExchange rewardExchange)
    {
        switch (rewardExchange.RewardType)
        {
            case "gold":
                return SpriteManager.instance.sGold;
            case "diamond":
                return SpriteManager.instance.SKimCuong;
            case "item":
                return SpriteManager.instance.GetSprite(rewardExchange.LevelItemInfo.Avatar, rewardExchange.Item.Type);
            case "trunk":
                return SpriteManager.instance.GetSpriteTrunk(rewardExchange.Trunk.Avatar);
        }
        return null;
    }

    public static Sprite GetIconPass(Pass pass)
    {
        // This branches on RequireType rather than PassType, and it accepts money, a case the
        // GetIconItem overloads lack.
        switch (pass.RequireType)
        {
            case "gold":
                return SpriteManager.instance.sGold;
            case "diamond":
                return SpriteManager.instance.SKimCuong;
            case "money":
                return SpriteManager.instance.sMoney;
        }
        return null;
    }
}
