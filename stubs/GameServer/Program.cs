// Part of the game server's stand-in: the command-line start.
// dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080
GameServer.ServerApp.Build(args).Run();
