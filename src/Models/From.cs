using UnityEngine;

/// <summary>
/// Sender of a chat message. The keys are camelCase like the other socket payloads, so the socket's
/// Newtonsoft reader also matches them to the properties.
/// </summary>
[System.Serializable]
public class From
{
    [SerializeField] private string socketId;
    public string SocketId
    {
        get { return socketId; }
        set { socketId = value; }
    }
    [SerializeField] private string userName;
    public string UserName
    {
        get { return userName; }
        set { userName = value; }
    }
}
