// Part of the game server's stand-in: the plumbing shared by the REST endpoints (body, bearer
// token, refusals as 4xx {"message": ...}, JSON with the client's snake_case keys).
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public sealed class ApiException : Exception
{
    public int Status { get; }

    public ApiException(int status, string message) : base(message) => Status = status;
}

/// <summary>An answer with a status other than 200.</summary>
public sealed record Answer(int Status, object Body);

public static class Api
{
    /// <summary>Field names are the JSON keys (the server's models use the client's snake_case names).</summary>
    public static readonly JsonSerializerOptions Json = new()
    {
        IncludeFields = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    public static ApiException Fail(int status, string message) => new(status, message);

    public static string Now() => DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

    public static string NewId() => Guid.NewGuid().ToString();

    public static void Get(this WebApplication app, string path, Func<Req, object> handler) =>
        app.MapGet(path, context => Run(context, handler));

    public static void Post(this WebApplication app, string path, Func<Req, object> handler) =>
        app.MapPost(path, context => Run(context, handler));

    private static async Task Run(HttpContext context, Func<Req, object> handler)
    {
        var state = context.RequestServices.GetRequiredService<State>();
        int status = 200;
        object body;
        try
        {
            var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
            JsonObject json;
            try
            {
                json = string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text) as JsonObject;
            }
            catch (JsonException)
            {
                json = null;
            }
            if (json == null)
            {
                throw Fail(400, "Dữ liệu gửi lên không hợp lệ");
            }
            var req = new Req(context, state, json);
            lock (state)
            {
                body = handler(req);
            }
            if (body is Answer answer)
            {
                status = answer.Status;
                body = answer.Body;
            }
        }
        catch (ApiException e)
        {
            status = e.Status;
            body = new { message = e.Message, statusCode = e.Status };
        }
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json; charset=utf-8";
        await context.Response.WriteAsync(JsonSerializer.Serialize(body ?? new { }, Json));
    }
}

/// <summary>One request: its JSON body, query, and the session of its bearer token.</summary>
public sealed class Req
{
    private Session session;

    public HttpContext Http { get; }
    public State State { get; }
    public JsonObject Body { get; }

    public Req(HttpContext http, State state, JsonObject body)
    {
        Http = http;
        State = state;
        Body = body;
    }

    /// <summary>The session of `Authorization: Bearer &lt;token&gt;` (a bare token is taken too); 401 without one.</summary>
    public Session Session => session ??= State.FindSession(State.TokenOf(Http.Request.Headers.Authorization))
        ?? throw Api.Fail(401, "Phiên đăng nhập không hợp lệ hoặc đã hết hạn");

    public Session Authorize() => Session;

    public Account Account => State.Accounts[Session.AccountId];

    /// <summary>The selected character; 403 while the token belongs to the account only.</summary>
    public Character Character => Session.CharacterId == null
        ? throw Api.Fail(403, "Bạn chưa chọn nhân vật")
        : State.CharacterNow(Session.CharacterId);

    /// <summary>A required text field of the body; 400 when missing or empty.</summary>
    public string Text(string key, string label = null)
    {
        var value = OptText(key);
        if (string.IsNullOrEmpty(value))
        {
            throw Api.Fail(400, $"Thiếu {label ?? key}");
        }
        return value;
    }

    public string OptText(string key) => Body[key] is JsonValue v
        ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString())
        : null;

    public int Int(string key, int fallback = 0)
    {
        var text = OptText(key);
        if (text == null)
        {
            return fallback;
        }
        return int.TryParse(text, out var n) ? n : throw Api.Fail(400, $"{key} phải là số nguyên");
    }

    public string Query(string key) => Http.Request.Query.TryGetValue(key, out var v) ? v.ToString() : null;
}
