// Stand-in for the game's server: start-up (Kestrel on loopback) for `dotnet run` and for tests in-process.
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace GameServer;

public sealed class GameServerHost : IDisposable
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    public WebApplication App { get; private init; }
    public GameState State { get; private init; }

    // Bound address, e.g. http://127.0.0.1:54321 (the real port when started on port 0).
    public string Url => App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();

    public static GameServerHost Start(string url = "http://127.0.0.1:0", GameState state = null)
    {
        var host = Build(["--hostBuilder:reloadConfigOnChange=false"], url, state ?? new GameState());
        host.App.StartAsync().GetAwaiter().GetResult();
        return host;
    }

    public static GameServerHost Build(string[] args, string url, GameState state)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        if (url != null || builder.Configuration["urls"] == null)
        {
            builder.WebHost.UseUrls(url ?? DefaultUrl);
        }
        var app = builder.Build();
        Endpoints.Map(app, state);
        return new GameServerHost { App = app, State = state };
    }

    public void Dispose()
    {
        App.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)App).Dispose();
    }
}

internal static class Program
{
    private static void Main(string[] args)
    {
        var host = GameServerHost.Build(args, null, new GameState());
        host.App.Start();
        Console.WriteLine("Game server stand-in listening on " + host.Url);
        host.App.WaitForShutdown();
    }
}
