using UnityEngine;

namespace Common.dto
{
    /// <summary>
    /// What a story node's extra reward granted.
    /// </summary>
    [System.Serializable]
    public class StoryReward
    {
        [SerializeField] private Reward[] rewards;
        public Reward[] Rewards
        {
            get { return rewards; }
            set { rewards = value; }
        }
    }
}
