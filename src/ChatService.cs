/*
 * Buffers incoming "chat-all" socket events in the shared static queue messageRecieved for a UI to
 * consume, and keeps a separate history of at most 50 shown messages in messageDisplayed. Outgoing
 * text is wrapped in a JSON object and emitted through SocketManager.socket. StartListening
 * unregisters before registering, so the handler is attached once.
 */
using SocketIOClient;
using System.Collections.Generic;
using UnityEngine;

public static class ChatService
{
    public static readonly Queue<ChatAllModel> messageRecieved = new Queue<ChatAllModel>();
    public static readonly Queue<ChatAllModel> messageDisplayed = new Queue<ChatAllModel>();
    public static void StartListening()
    {
        // Removing the handler first means calling StartListening twice still enqueues each
        // incoming message only once.
        StopListening();
        SocketManager.socket.On("chat-all", OnChatAll);
    }

    private static void OnChatAll(SocketIOResponse response)
    {
        //Parse response
        var message = response.GetValue<ChatAllModel>(0);

        // Messages wait here until a consumer dequeues them, such as the full-screen chat's
        // polling loop.
        messageRecieved.Enqueue(message);
    }

    public static void AddDisplayedMessage(ChatAllModel message)
    {
        // Evicts the oldest entry before adding, so the 51st message pushes out the first and the
        // count stays at 50.
        if (messageDisplayed.Count >= 50)
        {
            messageDisplayed.Dequeue();
        }

        messageDisplayed.Enqueue(message);
    }

    public static void StopListening()
    {
        SocketManager.socket.Off("chat-all");
    }

    public static void EmitMessage(string type, string message)
    {
        // The payload is {"message": text}, and type is used as the socket event name.
        SimpleJSON.JSONObject json = new SimpleJSON.JSONObject();
        json["message"] = message;
        SocketManager.socket.EmitStringAsJSON(type, json.ToString());
    }
}
