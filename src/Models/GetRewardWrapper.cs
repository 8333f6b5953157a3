using UnityEngine;

/// <summary>
/// What a claim or an exchange granted.
/// </summary>
[System.Serializable]
public class GetRewardWrapper
{
    [SerializeField] private Reward[] rewards;
    public Reward[] Rewards
    {
        get { return rewards; }
        set { rewards = value; }
    }
}
