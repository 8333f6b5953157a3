// Part of the game server's stand-in: builds the app (REST endpoints and Socket.IO) on loopback.
using System.Net;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace GameServer;

public static class ServerApp
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>
    /// Builds the app from command-line arguments (`--urls`, default http://127.0.0.1:5080); only
    /// loopback addresses are accepted.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory,
        });
        var urls = builder.Configuration["urls"] ?? DefaultUrl;
        foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            var host = new Uri(url.Replace("*", "invalid").Replace("+", "invalid")).Host;
            if (host != "localhost" && !(IPAddress.TryParse(host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip)))
            {
                throw new ArgumentException($"The stand-in binds to loopback only, not {url}");
            }
        }
        builder.WebHost.UseUrls(urls);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(2));

        var state = new State();
        var hub = new SocketHub(state);
        builder.Services.AddSingleton(state);
        builder.Services.AddSingleton(hub);

        var app = builder.Build();
        app.UseWebSockets();
        app.Map("/socket.io/", context => hub.Accept(context, app.Lifetime.ApplicationStopping));
        AuthApi.Map(app);
        CharacterApi.Map(app);
        EventApi.Map(app);
        EventTaskApi.Map(app);
        WorldBoss.Map(app, hub);
        TrunkApi.Map(app);
        StoryApi.Map(app, hub);
        ShopApi.Map(app);
        InventoryApi.Map(app);
        SettingsApi.Map(app);
        Battle.Map(hub);
        MarketApi.Map(app, hub);
        return app;
    }

    /// <summary>
    /// Starts the app on `url` (port 0 picks a free port) and returns it with its address, for
    /// tests running it in-process.
    /// </summary>
    public static async Task<RunningServer> StartAsync(string url = "http://127.0.0.1:0")
    {
        var app = Build(new[] { "--urls", url });
        await app.StartAsync();
        var address = app.Services.GetRequiredService<IServer>().Features
            .Get<IServerAddressesFeature>().Addresses.First();
        return new RunningServer(app, address);
    }

    public static RunningServer Start(string url = "http://127.0.0.1:0") => StartAsync(url).GetAwaiter().GetResult();
}

public sealed class RunningServer : IDisposable, IAsyncDisposable
{
    public WebApplication App { get; }
    /// <summary>The bound address, e.g. "http://127.0.0.1:40123".</summary>
    public string Address { get; }
    public State State => App.Services.GetRequiredService<State>();
    public SocketHub Hub => App.Services.GetRequiredService<SocketHub>();

    internal RunningServer(WebApplication app, string address)
    {
        App = app;
        Address = address;
    }

    public async ValueTask DisposeAsync()
    {
        await App.StopAsync();
        await App.DisposeAsync();
    }

    public void Dispose() => DisposeAsync().AsTask().GetAwaiter().GetResult();
}
