/*
 * Holds the single Socket.IO connection in a static field. Connect builds a WebSocket client for
 * the server URL with the access token as the Authorization header, logs connection and server
 * exception events, and awaits the connection. Disconnect closes it and runs when this object is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using SocketIOClient;
using UnityEngine;

public class SocketManager : MonoBehaviour
{
    public static SocketManager instance;
    public static SocketIOUnity socket;

    public static int token = 1;

    private void Awake() => instance = this;

    void Start()
    {
    }

    private void OnDestroy()
    {
        Disconnect();
    }

    public static async UniTask Connect()
    {
        var uri = new Uri(Common.CustomRequestHelper.ServerUrl);
        // Falls back to the stored token when GetAccessToken returns null. The Update thread scope
        // runs event handlers during Unity's update.
        socket = new SocketIOUnity(uri, new SocketIOOptions
        {
            Transport = SocketIOClient.Transport.TransportProtocol.WebSocket,
            ExtraHeaders = new Dictionary<string, string>
            {
                { "Authorization", AuthenticationService.GetAccessToken() ?? AuthenticationService.LoadAccessToken() }
            }
        }, SocketIOUnity.UnityThreadScope.Update);

        socket.JsonSerializer =
            new SocketIOClient.Newtonsoft.Json.NewtonsoftJsonSerializer(); // add JSON serializer

        socket.OnConnected += (sender, e) =>
        {
            Debug.Log("Connected");
        };

        socket.On("exception", e =>
        {
            Debug.LogError(e);
        });

        await socket.ConnectAsync(); // Connect to server
    }

    public static void Disconnect()
    {
        socket?.Disconnect();
    }
}
