using System;
using System.IO;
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

    public void Dispose()
    {
        player?.Dispose();
        Server.Dispose();
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture> { }
