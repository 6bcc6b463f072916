// Stand-in for the game's server: the in-memory state (players, times, rooms, clock) every endpoint reads and writes.
namespace GameServer;

public sealed class ServerClock
{
    private double offset;

    public double Now
    {
        get { lock (this) { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0 + offset; } }
    }

    public void Advance(double seconds)
    {
        lock (this) { offset += seconds; }
    }
}

public sealed class Skin
{
    public uint decal { get; set; }
    public uint[] colors { get; set; } = [];
    public uint addon { get; set; }

    public Skin Copy() => new Skin { decal = decal, colors = (uint[])colors.Clone(), addon = addon };
}

public sealed class OneSignalRecord
{
    public uint id { get; set; }
    public string osid { get; set; }
}

public sealed class Player
{
    public int Id;
    public string DeviceId, GpgId, Nickname;
    public int Country;
    public double Registered;
    public uint Coins;
    public bool ShowAdverts = true;
    public HashSet<int> Tracks = new();
    public HashSet<uint> Decals = new(), Colors = new(), Addons = new();
    public Skin CarBody, Wheels, Helmet;
    public uint[] Earned = new uint[4], Pending = new uint[4];
    public bool FuelInit;
    public int Fuel, FuelCapacity;
    public double FreeFuelAt, FreeCoinsAt;
    public int Points, MaxPoints;
    public uint Races, Wins, WinsInRow, MaxWinsInRow;
    public string Profile = "";
    public DateTime BonusDay;
    public ushort BonusCount;
    public List<OneSignalRecord> OneSignal = new();

    public uint TrophyTotal => Earned.Aggregate(0u, (a, b) => a + b) + Pending.Aggregate(0u, (a, b) => a + b);
}

public sealed class RaceTime
{
    public int PlayerId, TrackId;
    public long Ms;
    public long[] Splits = [];
    public string Ghost = "";
    public double At;
}

public sealed class RoomUser
{
    public int Id;
    public string Nickname;
    public int Country;
    public bool Bot;
}

public sealed class RoomResult
{
    public int UserId;
    public bool Dnf;
    public long Time;
    public int Place, RacePoints, TotalPoints;
    public byte RaceFuel;
    public ushort RaceCoins;
}

public sealed class Room
{
    public uint Id;
    public byte Size;
    public uint Length;
    public int Track;
    public double Created, RaceStart, RaceEnd;
    public List<RoomUser> Users = new();
    public Dictionary<int, RaceTime> Times = new();
    public List<RoomResult> Results;
    public Dictionary<int, (object World, object National)> Ranks = new();

    public bool Open => RaceStart == 0;
}

public sealed class GameState
{
    public readonly object Lock = new();
    public readonly ServerClock Clock = new();

    // Settings a test may change.
    public uint StartCoins = 1000;
    public int StartFuel = 5, FuelCapacity = 10;
    public uint FuelTimerSource = 3;
    public double FreeFuelCooldown = 1800, FreeCoinsCooldown = 3600;
    public ushort FreeCoinsAmount = 100;
    public uint[] DailyBonusConfig = { 100, 200, 300, 400, 500 };
    public uint SalesDuration = 86400, SalesAfter = 259200, SalesCustomCooldown = 604800, SalesRandomCooldown = 259200;
    public float SalesNextTierChance = 0.25f;
    public string GameVersion = Environment.GetEnvironmentVariable("GAME_SERVER_VERSION") ?? "";
    public byte RoomSize = 4;
    public int RoomFuelCost = 1, RoomTrack;
    public double LobbySeconds = 30, StartCountdownSeconds = 10;
    public uint RaceSeconds = 120;
    public uint[] StartDecals = { 1, 25, 27 }, StartColors = { 1, 2, 3 }, StartAddons = { 1, 7, 11 };
    public Skin StartCarBody = new() { decal = 1, colors = [1, 2], addon = 1 };
    public Skin StartWheels = new() { decal = 27, colors = [1, 2], addon = 11 };
    public Skin StartHelmet = new() { decal = 25, colors = [1, 2, 3], addon = 7 };

    // What the game sent.
    public readonly List<Player> Players = new();
    public readonly List<RaceTime> Times = new();
    public readonly List<Room> Rooms = new();
    public readonly Dictionary<string, int> Transactions = new();
    public readonly List<(string Endpoint, string Body)> Calls = new();
    public uint NextRoomId = 1, NextOneSignalId = 1;

    public Player Player(int id) => Players.Find(p => p.Id == id);

    public Player NewPlayer(string deviceId, string gpgId, string nickname, int country, IEnumerable<int> tracks)
    {
        var p = new Player
        {
            Id = Players.Count + 1, DeviceId = deviceId, GpgId = gpgId, Nickname = nickname, Country = country,
            Registered = Math.Floor(Clock.Now), Coins = StartCoins, Fuel = StartFuel, FuelCapacity = FuelCapacity,
            CarBody = StartCarBody.Copy(), Wheels = StartWheels.Copy(), Helmet = StartHelmet.Copy(),
        };
        p.Tracks.UnionWith(tracks);
        p.Decals.UnionWith(StartDecals);
        p.Colors.UnionWith(StartColors);
        p.Addons.UnionWith(StartAddons);
        Players.Add(p);
        return p;
    }

    public RaceTime Best(int playerId, int trackId) => Times.Find(t => t.PlayerId == playerId && t.TrackId == trackId);

    // Best times on a track, fastest first; country null = world.
    public List<RaceTime> Board(int trackId, int? country) => Times
        .Where(t => t.TrackId == trackId && (country == null || Player(t.PlayerId).Country == country))
        .OrderBy(t => t.Ms).ThenBy(t => t.At).ToList();

    public uint Position<T>(List<T> list, Func<T, bool> isMe) => (uint)(list.FindIndex(x => isMe(x)) + 1);

    // Ranked multiplayer players (at least one race), most points first.
    public List<Player> PointsBoard(int? country) => Players
        .Where(p => p.Races > 0 && (country == null || p.Country == country))
        .OrderByDescending(p => p.Points).ThenBy(p => p.Id).ToList();

    public List<Player> TrophyBoard(int? country) => Players
        .Where(p => p.TrophyTotal > 0 && (country == null || p.Country == country))
        .OrderByDescending(p => p.TrophyTotal).ThenBy(p => p.Id).ToList();
}
