using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the server stand-in in-process on a free loopback port and points the game at it; each
/// test starts Play's scene with NewPlayer (one scene at a time: the engine is one per process).
/// </summary>
public sealed class GameFixture : IDisposable
{
    public RunningServer Server { get; } = ServerApp.Start();
    private Player player;

    public GameFixture()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Address);
    }

    /// <summary>
    /// A start of Play after the previous scene is closed: on a fresh device, or with restart on the
    /// same one (its PlayerPrefs kept).
    /// </summary>
    public Player NewPlayer(bool restart = false)
    {
        player?.Dispose();
        if (!restart)
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
        return player = new Player();
    }

    /// <summary>
    /// A new account with one new character, picked: the main screen is open (with the check-in
    /// popup and the opening narration above it, as for any new character).
    /// </summary>
    public Player MainScreen(string user)
    {
        var player = NewPlayer();
        LoginTests.SignUp(player, user, "matkhau");
        player.WaitFor("[UIThongBao]");
        player.Run("click UIThongBao/btnClose");
        LoginTests.SignIn(player, user, "matkhau");
        player.Run("click UIChonNhanVat/itemChonNhanVats[0]/btnClick");
        player.WaitFor("txtTrangBi");
        player.Run("click UITaoNhanVat.ClickCreate");
        player.WaitFor("Cấp: 1");
        player.Run("click UIChonNhanVat/itemChonNhanVats[0]/btnClick");
        player.WaitFor("[UIMain]");
        return player;
    }

    /// <summary>The account's first character, as the server holds it.</summary>
    public Character CharacterOf(string user)
    {
        lock (Server.State)
            return Server.State.CharactersOf(Server.State.FindAccount(user).user_id).First();
    }

    /// <summary>What read gives when run on the main thread, between frames, as the scripts see it.</summary>
    public static T OnMainThread<T>(Func<T> read)
    {
        var done = new System.Threading.Tasks.TaskCompletionSource<T>();
        UnityEngine.EngineLoop.Post(() => done.SetResult(read()));
        return done.Task.Result;
    }

    public void Dispose()
    {
        player?.Dispose();
        Server.Dispose();
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture> { }
