// Part of the game server's stand-in: the in-memory state (accounts, tokens, characters) that
// every answer is computed from. Callers hold `lock (state)` while they read or change it (the REST
// plumbing and the socket dispatch do that for their handlers).
using System.Security.Cryptography;
using System.Text.Json.Serialization;

namespace GameServer;

public sealed class Account
{
    public string user_id = Api.NewId();
    public string user_name;
    [JsonIgnore] public string Password;
    public string email;
    public bool verified;
    public string avatar = "";
    public string created_at = Api.Now();
    /// <summary>When a password reset was last asked for (nothing is mailed from here).</summary>
    [JsonIgnore] public string PasswordResetAskedAt;
}

/// <summary>What a token pair opens: the account, and after select-character that character.</summary>
public sealed class Session
{
    public string AccountId;
    public string CharacterId;
    public string AccessToken;
    public string RefreshToken;
}

public sealed partial class State
{
    public const int MaxHearts = 5;
    public const int MaxCharacters = 3;
    public static readonly TimeSpan HeartRegen = TimeSpan.FromMinutes(30);

    public Dictionary<string, Account> Accounts { get; } = new();
    public Dictionary<string, Session> AccessTokens { get; } = new();
    public Dictionary<string, Session> RefreshTokens { get; } = new();
    public Dictionary<string, Character> Characters { get; } = new();

    public static string RandomToken(int bytes = 32) =>
        Convert.ToBase64String(RandomNumberGenerator.GetBytes(bytes)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>The token of an Authorization header: `Bearer &lt;token&gt;` or the bare token.</summary>
    public static string TokenOf(string header)
    {
        header = header?.Trim() ?? "";
        return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : header;
    }

    public Session FindSession(string accessToken) =>
        !string.IsNullOrEmpty(accessToken) && AccessTokens.TryGetValue(accessToken, out var s) ? s : null;

    public Account FindAccount(string userName) =>
        Accounts.Values.FirstOrDefault(a => string.Equals(a.user_name, userName, StringComparison.OrdinalIgnoreCase));

    /// <summary>A new token pair for the account (and character, when given).</summary>
    public Session Issue(string accountId, string characterId = null)
    {
        var session = new Session
        {
            AccountId = accountId,
            CharacterId = characterId,
            AccessToken = RandomToken(),
            RefreshToken = RandomToken(),
        };
        AccessTokens[session.AccessToken] = session;
        RefreshTokens[session.RefreshToken] = session;
        return session;
    }

    public IEnumerable<Character> CharactersOf(string accountId) =>
        Characters.Values.Where(c => c.user_id == accountId).OrderBy(c => c.created_at).Select(c => Refresh(c));

    /// <summary>The character with its hearts brought up to now; 404 when unknown.</summary>
    public Character CharacterNow(string characterId) => Characters.TryGetValue(characterId, out var c)
        ? Refresh(c)
        : throw Api.Fail(404, "Không tìm thấy nhân vật");

    /// <summary>Gives back the hearts regained since time_resurrection, one per HeartRegen.</summary>
    public static Character Refresh(Character c)
    {
        var now = DateTime.UtcNow;
        while (c.resurrection_times < MaxHearts && c.time_resurrection != null
               && DateTime.Parse(c.time_resurrection).ToUniversalTime() <= now)
        {
            c.resurrection_times++;
            var next = DateTime.Parse(c.time_resurrection).ToUniversalTime() + HeartRegen;
            c.time_resurrection = c.resurrection_times < MaxHearts ? next.ToString("yyyy-MM-ddTHH:mm:ss.fffZ") : null;
        }
        return c;
    }

    /// <summary>Takes one heart; the regain clock starts when the first one goes.</summary>
    public static void LoseHeart(Character c)
    {
        Refresh(c);
        if (c.resurrection_times <= 0)
        {
            return;
        }
        if (c.resurrection_times == MaxHearts)
        {
            c.time_resurrection = (DateTime.UtcNow + HeartRegen).ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }
        c.resurrection_times--;
    }
}
