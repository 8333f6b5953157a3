using UnityEngine;

/// <summary>
/// Event settings; BotId is the boss of a world_boss event.
/// </summary>
[System.Serializable]
public class Meta
{
    [SerializeField] private string bot_id;
    public string BotId
    {
        get { return bot_id; }
        set { bot_id = value; }
    }
}
