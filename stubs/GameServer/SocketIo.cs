// Part of the game server's stand-in: Socket.IO (Engine.IO v4, WebSocket transport only) on
// ASP.NET's WebSockets. Keeps the connected sockets with their character, rooms (areas, matches),
// and a dispatch table of event handlers that the feature files fill with On/OnAck.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Channels;

namespace GameServer;

public sealed class GameSocket
{
    internal readonly Channel<string> Outbox = Channel.CreateUnbounded<string>();
    /// <summary>Events that arrived before `40` (SocketIOClient's ConnectAsync returns before it), handled after it.</summary>
    internal readonly List<string> Early = new();

    /// <summary>The socket id the client sees (socket.Id).</summary>
    public string Id { get; } = State.RandomToken(10);
    public Session Session { get; internal set; }
    public string AccountId => Session?.AccountId;
    public string CharacterId => Session?.CharacterId;
    /// <summary>
    /// Starts empty and is filled only by Join, unlike Socket.IO, where each socket is put at once
    /// in a room named by its own id, so a room named after Id reaches nobody in this stub.
    /// </summary>
    public HashSet<string> Rooms { get; } = new();
    /// <summary>Per-socket values that handlers keep (current area, match, ...).</summary>
    public Dictionary<string, object> Data { get; } = new();

    /// <summary>Sends `42["name", args...]` to this socket.</summary>
    public void Emit(string name, params object[] args) => Send("42" + EventArray(name, args));

    internal void Send(string packet) => Outbox.Writer.TryWrite(packet);

    internal static string EventArray(string name, object[] args)
    {
        var array = new JsonArray { name };
        foreach (var arg in args)
        {
            array.Add(JsonSerializer.SerializeToNode(arg, Api.Json));
        }
        return array.ToJsonString(Api.Json);
    }
}

public sealed class SocketHub
{
    private readonly ConcurrentDictionary<string, GameSocket> sockets = new();
    private readonly Dictionary<string, Func<GameSocket, JsonNode, object>> handlers = new();

    public State State { get; }
    public int PingIntervalMs { get; set; } = 25000;
    public int PingTimeoutMs { get; set; } = 20000;

    /// <summary>Raised under the state lock once a socket has joined (after `40`).</summary>
    public event Action<GameSocket> Connected;
    /// <summary>Raised under the state lock when a joined socket leaves (`41`, close, ping time-out).</summary>
    public event Action<GameSocket> Disconnected;

    public SocketHub(State state) => State = state;

    public ICollection<GameSocket> Sockets => sockets.Values;

    /// <summary>Handles client event `name`; the handler runs under the state lock with the first argument.</summary>
    public void On(string name, Action<GameSocket, JsonNode> handler) =>
        handlers[name] = (socket, payload) =>
        {
            handler(socket, payload);
            return null;
        };

    /// <summary>Like On; the returned value answers the client's ack (`43id[value]`) when it asks for one.</summary>
    public void OnAck(string name, Func<GameSocket, JsonNode, object> handler) => handlers[name] = handler;

    public IEnumerable<GameSocket> OfCharacter(string characterId) =>
        sockets.Values.Where(s => s.CharacterId == characterId);

    public IEnumerable<GameSocket> InRoom(string room) => sockets.Values.Where(s => s.Rooms.Contains(room));

    public void Join(GameSocket socket, string room) => socket.Rooms.Add(room);

    public void Leave(GameSocket socket, string room) => socket.Rooms.Remove(room);

    public void EmitTo(string room, string name, object payload, GameSocket except = null)
    {
        foreach (var socket in InRoom(room).Where(s => s != except))
        {
            socket.Emit(name, payload);
        }
    }

    public void EmitAll(string name, object payload)
    {
        foreach (var socket in sockets.Values)
        {
            socket.Emit(name, payload);
        }
    }

    /// <summary>Runs `action` under the state lock after `delay` (bot turns, countdowns, ...).</summary>
    public void Later(TimeSpan delay, Action action) => _ = Task.Delay(delay).ContinueWith(_ =>
    {
        lock (State)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }
    });

    internal async Task Accept(HttpContext context, CancellationToken stopping)
    {
        // Any request that is not a WebSocket upgrade is refused here, unlike a Socket.IO server,
        // which by default also serves the HTTP long-polling transport that clients usually open
        // with. To match, the handshake below offers no upgrades.
        if (!context.WebSockets.IsWebSocketRequest)
        {
            context.Response.StatusCode = 400;
            await context.Response.WriteAsJsonAsync(new { code = 0, message = "Transport unknown" });
            return;
        }
        var token = State.TokenOf(context.Request.Headers.Authorization);
        using var ws = await context.WebSockets.AcceptWebSocketAsync();
        using var cancel = CancellationTokenSource.CreateLinkedTokenSource(stopping, context.RequestAborted);
        var socket = new GameSocket();
        var writer = WriteLoop(ws, socket, cancel.Token);
        socket.Send("0" + JsonSerializer.Serialize(new
        {
            sid = State.RandomToken(20),
            upgrades = Array.Empty<string>(),
            pingInterval = PingIntervalMs,
            pingTimeout = PingTimeoutMs,
            maxPayload = 1000000,
        }));
        var lastPong = DateTime.UtcNow;
        var pinger = Task.Run(async () =>
        {
            while (!cancel.IsCancellationRequested)
            {
                await Task.Delay(PingIntervalMs, cancel.Token);
                socket.Send("2");
                await Task.Delay(PingTimeoutMs, cancel.Token);
                if ((DateTime.UtcNow - lastPong).TotalMilliseconds > PingIntervalMs + PingTimeoutMs)
                {
                    cancel.Cancel();
                }
            }
        });
        try
        {
            // A message of any length is gathered here, unlike Engine.IO, which closes a
            // connection whose message exceeds the maxPayload it announced in the handshake.
            var buffer = new byte[16384];
            var message = new MemoryStream();
            while (ws.State == WebSocketState.Open)
            {
                var result = await ws.ReceiveAsync(buffer, cancel.Token);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    break;
                }
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage)
                {
                    continue;
                }
                var text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
                message.SetLength(0);
                if (result.MessageType != WebSocketMessageType.Text || text.Length == 0)
                {
                    continue;
                }
                switch (text[0])
                {
                    case '2':
                        socket.Send("3" + text[1..]);
                        break;
                    case '3':
                        lastPong = DateTime.UtcNow;
                        break;
                    case '4':
                        if (!OnPacket(socket, text[1..], token))
                        {
                            cancel.Cancel();
                        }
                        break;
                    case '1':
                        cancel.Cancel();
                        break;
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (WebSocketException)
        {
        }
        finally
        {
            Drop(socket);
            socket.Outbox.Writer.TryComplete();
            await writer;
            if (ws.State == WebSocketState.Open)
            {
                using var timeout = new CancellationTokenSource(1000);
                try
                {
                    await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", timeout.Token);
                }
                catch (Exception)
                {
                }
            }
            cancel.Cancel();
            try
            {
                await pinger;
            }
            catch (OperationCanceledException)
            {
            }
        }
    }

    /// <summary>A Socket.IO packet (after the Engine.IO `4`); false to close the connection.</summary>
    private bool OnPacket(GameSocket socket, string packet, string token)
    {
        if (packet.Length == 0)
        {
            return true;
        }
        var type = packet[0];
        var rest = packet[1..];
        if (rest.StartsWith('/'))
        {
            var comma = rest.IndexOf(',');
            var nsp = comma < 0 ? rest : rest[..comma];
            if (nsp != "/")
            {
                if (type == '0')
                {
                    socket.Send($"44{nsp},{{\"message\":\"Invalid namespace\"}}");
                }
                return true;
            }
            rest = comma < 0 ? "" : rest[(comma + 1)..];
        }
        int digits = 0;
        while (digits < rest.Length && char.IsDigit(rest[digits]))
        {
            digits++;
        }
        var ackId = digits > 0 ? rest[..digits] : null;
        var data = rest[digits..];
        switch (type)
        {
            case '0':
                lock (State)
                {
                    var session = State.FindSession(token);
                    if (session == null)
                    {
                        socket.Send("44{\"message\":\"Unauthorized\"}");
                        return true;
                    }
                    socket.Session = session;
                    sockets[socket.Id] = socket;
                    socket.Send("40" + JsonSerializer.Serialize(new { sid = socket.Id }));
                    Connected?.Invoke(socket);
                }
                foreach (var early in socket.Early)
                {
                    OnPacket(socket, early, token);
                }
                socket.Early.Clear();
                return true;
            case '1':
                return false;
            case '2':
                if (socket.Session == null)
                {
                    socket.Early.Add(packet);
                    return true;
                }
                JsonArray args;
                try
                {
                    args = JsonNode.Parse(data) as JsonArray;
                }
                catch (JsonException)
                {
                    return true;
                }
                if (args == null || args.Count == 0)
                {
                    return true;
                }
                var name = args[0]?.GetValue<string>();
                object answer = null;
                lock (State)
                {
                    if (handlers.TryGetValue(name, out var handler))
                    {
                        try
                        {
                            answer = handler(socket, args.Count > 1 ? args[1] : null);
                        }
                        catch (Exception e)
                        {
                            socket.Emit("exception", new { status = "error", message = e.Message });
                        }
                    }
                }
                if (ackId != null)
                {
                    socket.Send("43" + ackId + (answer == null ? "[]" : new JsonArray(JsonSerializer.SerializeToNode(answer, Api.Json)).ToJsonString(Api.Json)));
                }
                return true;
            // Other packet types are ignored here, unlike Socket.IO, which also handles acks sent
            // by the client and binary events and binary acks. Binary frames are already skipped
            // above, so binary attachments are never read.
            default:
                return true;
        }
    }

    private void Drop(GameSocket socket)
    {
        if (!sockets.TryRemove(socket.Id, out _))
        {
            return;
        }
        lock (State)
        {
            Disconnected?.Invoke(socket);
        }
        socket.Rooms.Clear();
    }

    private static async Task WriteLoop(WebSocket ws, GameSocket socket, CancellationToken cancel)
    {
        try
        {
            await foreach (var packet in socket.Outbox.Reader.ReadAllAsync(cancel))
            {
                await ws.SendAsync(Encoding.UTF8.GetBytes(packet), WebSocketMessageType.Text, true, cancel);
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (WebSocketException)
        {
        }
    }
}
