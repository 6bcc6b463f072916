// Stand-in for the game's server: request plumbing, players, the intro data, race times, leaderboards, trophies and ghosts.
using System.Text.Json;

namespace GameServer;

public sealed class Call
{
    public GameState S;
    public JsonElement Body;
    public double Now;
    public Player Me;

    public bool Has(string key) => Body.TryGetProperty(key, out var v) && v.ValueKind != JsonValueKind.Null;
    public long L(string key) => Has(key) && Body.GetProperty(key).ValueKind == JsonValueKind.Number ? (long)Body.GetProperty(key).GetDouble() : 0;
    public int? N(string key) => Has(key) ? (int)L(key) : null;
    public string Str(string key) => Has(key) ? Body.GetProperty(key).ToString() : "";
    public bool B(string key) => Has(key) && Body.GetProperty(key).ValueKind == JsonValueKind.True;
    public long[] Ls(string key) => Has(key) ? Body.GetProperty(key).EnumerateArray().Select(e => (long)e.GetDouble()).ToArray() : [];
    public T Obj<T>(string key) => Has(key) ? Body.GetProperty(key).Deserialize<T>() : default;
}

public static partial class Endpoints
{
    private static IResult Code(int code) => Results.StatusCode(code);

    private static IResult Json(int code, object body) => Results.Json(body, statusCode: code);

    private static void On(WebApplication app, GameState s, string name, Func<Call, IResult> handler, bool needsPlayer = true)
    {
        app.MapPost("/" + name, async (HttpContext http) =>
        {
            var text = await new StreamReader(http.Request.Body).ReadToEndAsync();
            using var doc = JsonDocument.Parse(string.IsNullOrWhiteSpace(text) ? "{}" : text);
            lock (s.Lock)
            {
                s.Calls.Add((name, text));
                var c = new Call { S = s, Body = doc.RootElement, Now = s.Clock.Now };
                c.Me = FindMe(s, http.Request.Headers);
                if (needsPlayer && c.Me == null)
                {
                    return Code(401);
                }
                return handler(c);
            }
        });
    }

    private static Player FindMe(GameState s, IHeaderDictionary headers)
    {
        if (int.TryParse(headers["X-User-Id"].ToString(), out var id) && s.Player(id) != null)
        {
            return s.Player(id);
        }
        var external = headers["X-External-Id"].ToString();
        return external == "" ? null : s.Players.Find(p => p.DeviceId == external || p.GpgId == external);
    }

    public static object PlayerData(Player p) => new
    {
        id = p.Id, nickname = p.Nickname, country = p.Country, unlocked_difficulties = Array.Empty<uint>(),
        points = p.Points, max_points = p.MaxPoints, races = p.Races, wins = p.Wins, wins_in_row = p.WinsInRow,
        max_wins_in_row = p.MaxWinsInRow, profile = p.Profile ?? "",
    };

    public static void Map(WebApplication app, GameState s)
    {
        MapPlayers(app, s);
        MapRaces(app, s);
        MapShop(app, s);
        MapRooms(app, s);
    }

    private static void MapPlayers(WebApplication app, GameState s)
    {
        On(app, s, "GetDevicePlayer", c =>
        {
            var p = c.S.Players.Find(x => x.DeviceId != null && x.DeviceId == c.Str("deviceId"));
            return p == null ? Code(400) : Json(200, PlayerData(p));
        }, false);
        On(app, s, "GetGooglePlayPlayer", c =>
        {
            var p = c.S.Players.Find(x => x.GpgId != null && x.GpgId == c.Str("gpgId"));
            return p == null ? Code(400) : Json(200, PlayerData(p));
        }, false);
        On(app, s, "CreateUser", c => Create(c, null, c.Str("gpgId")), false);
        On(app, s, "CreateDeviceUser", c => Create(c, c.Str("deviceId"), null), false);
        On(app, s, "LinkAccounts", c =>
        {
            var p = c.S.Player((int)c.L("deviceUserId"));
            if (p == null || c.Str("gpgId") == "")
            {
                return Code(400);
            }
            p.GpgId = c.Str("gpgId");
            return Json(201, PlayerData(p));
        }, false);
        On(app, s, "UserIntro", UserIntro, false);
        On(app, s, "UpdateUserProfile", c =>
        {
            c.Me.Profile = c.Str("profileBase64");
            return Code(200);
        });
    }

    private static IResult Create(Call c, string deviceId, string gpgId)
    {
        var nickname = c.Str("nickname");
        if (nickname == "" || c.S.Players.Any(p => string.Equals(p.Nickname, nickname, StringComparison.OrdinalIgnoreCase)))
        {
            return Code(409);
        }
        var tracks = c.Ls("unlockedTrackIds").Select(t => (int)t);
        return Json(201, PlayerData(c.S.NewPlayer(deviceId, gpgId, nickname, (int)c.L("countryId"), tracks)));
    }

    private static IResult UserIntro(Call c)
    {
        var s = c.S;
        var p = s.Player((int)c.L("userId"));
        if (p == null)
        {
            return Code(400);
        }
        ushort bonusCount = 0;
        uint bonusValue = 0;
        var offset = DateTimeOffset.TryParse(c.Str("localTime"), out var local) ? local.Offset : TimeSpan.Zero;
        var today = DateTimeOffset.FromUnixTimeSeconds((long)c.Now).ToOffset(offset).Date;
        if (p.BonusDay < today)
        {
            bonusCount = p.BonusDay == today.AddDays(-1) ? (ushort)(p.BonusCount % s.DailyBonusConfig.Length + 1) : (ushort)1;
            bonusValue = s.DailyBonusConfig[bonusCount - 1];
            p.BonusDay = today;
            p.BonusCount = bonusCount;
            p.Coins += bonusValue;
        }
        var trackIds = s.Players.SelectMany(x => x.Tracks).Concat(s.Times.Select(t => t.TrackId)).Distinct().OrderBy(t => t);
        var tracks = trackIds.Select(id =>
        {
            var world = s.Board(id, null);
            var national = s.Board(id, p.Country);
            var mine = s.Best(p.Id, id);
            return new
            {
                id, world_record = world.Count > 0 ? world[0].Ms : 0, national_record = national.Count > 0 ? national[0].Ms : 0,
                player = new
                {
                    time = mine?.Ms ?? 0, world_position = s.Position(world, t => t.PlayerId == p.Id),
                    national_position = s.Position(national, t => t.PlayerId == p.Id), split_times = mine?.Splits ?? [],
                },
                unlocked = p.Tracks.Contains(id),
            };
        }).ToArray();
        object Tier(int i) => new { earned = p.Earned[i] + p.Pending[i], pending = p.Pending[i] };
        var d = s.DailyBonusConfig;
        return Json(200, new
        {
            game_version = s.GameVersion, tracks,
            trophies = new { bronze = Tier(0), silver = Tier(1), gold = Tier(2), platinum = Tier(3) },
            coins = p.Coins, show_adverts = p.ShowAdverts,
            daily_bonus_config = new { day_1 = d[0], day_2 = d[1], day_3 = d[2], day_4 = d[3], day_5 = d[4] },
            daily_bonus_count = bonusCount, daily_bonus_value = bonusValue,
            customizations = Unlocked(p), skins = Skins(p),
            now = (ulong)c.Now, registered = (ulong)p.Registered,
            fuel_init = p.FuelInit, fuel_amount = (byte)p.Fuel, fuel_capacity = (byte)p.FuelCapacity,
            free_fuel_after = (ushort)Until(c, p.FreeFuelAt), free_coins_amount = s.FreeCoinsAmount, free_coins_after = Until(c, p.FreeCoinsAt),
            sales_duration = s.SalesDuration, sales_after = s.SalesAfter, sales_custom_cooldown = s.SalesCustomCooldown,
            sales_random_cooldown = s.SalesRandomCooldown, sales_next_tier_chance = s.SalesNextTierChance,
            user_id = (uint)p.Id, onesignal = p.OneSignal,
        });
    }

    private static uint Until(Call c, double at) => (uint)Math.Max(0, Math.Ceiling(at - c.Now));

    private static void MapRaces(WebApplication app, GameState s)
    {
        On(app, s, "FinishedRace", c =>
        {
            var track = (int)c.L("trackId");
            var ms = c.L("totalMs");
            if (ms <= 0)
            {
                return Code(400);
            }
            var best = c.S.Best(c.Me.Id, track);
            if (best == null || ms < best.Ms)
            {
                c.S.Times.Remove(best);
                c.S.Times.Add(new RaceTime { PlayerId = c.Me.Id, TrackId = track, Ms = ms, Splits = c.Ls("splitTimesMs"), Ghost = c.Str("ghostBase64"), At = c.Now });
            }
            if (c.Has("rewards"))
            {
                foreach (var reward in c.Body.GetProperty("rewards").EnumerateArray())
                {
                    var type = reward.GetProperty("type").GetInt32();
                    if (type >= 0 && type < 4)
                    {
                        c.Me.Pending[type]++;
                    }
                    c.Me.Coins += reward.GetProperty("coins").GetUInt32();
                }
            }
            var world = c.S.Board(track, null);
            var national = c.S.Board(track, c.Me.Country);
            return Json(201, new
            {
                player = new
                {
                    world_position = c.S.Position(world, t => t.PlayerId == c.Me.Id),
                    national_position = c.S.Position(national, t => t.PlayerId == c.Me.Id), time = c.S.Best(c.Me.Id, track).Ms,
                },
                world_record = world[0].Ms, national_record = national[0].Ms,
            });
        });
        On(app, s, "TrackPosition", c =>
        {
            var track = (int)c.L("trackId");
            var mine = c.S.Best(c.Me.Id, track);
            var world = c.S.Board(track, null);
            // A player without a time on the track gets position 0 (no rank) and time 0.
            return Json(200, new
            {
                world_position = mine == null ? 0 : c.S.Position(world, t => t == mine),
                national_position = mine == null ? 0 : c.S.Position(c.S.Board(track, c.Me.Country), t => t == mine),
                user_name = c.Me.Nickname, country = (uint)c.Me.Country, time = mine?.Ms ?? 0, world_record = world.Count > 0 ? world[0].Ms : 0,
            });
        });
        On(app, s, "Leaderboards", c =>
        {
            var board = c.S.Board((int)c.L("trackId"), c.N("country"));
            var rows = board.Select((t, i) => new { rank = (uint)(i + 1), player = c.S.Player(t.PlayerId).Nickname, country = (uint)c.S.Player(t.PlayerId).Country, time = t.Ms });
            return Json(200, rows.Skip((int)c.L("offset")).Take((int)c.L("count")).ToArray());
        });
        On(app, s, "MultiplayerLeaderboards", c =>
        {
            var board = c.S.PointsBoard(c.N("country"));
            var rows = board.Select((p, i) => new { rank = (uint)(i + 1), player = p.Nickname, country = (uint)p.Country, points = (uint)Math.Max(0, p.Points) });
            return Json(200, new
            {
                leaderboard = rows.Skip((int)c.L("offset")).Take((int)c.L("count")).ToArray(),
                user = new { user_position = c.S.Position(board, p => p == c.Me), nickname = c.Me.Nickname, country = c.Me.Country, points = c.Me.Points },
            });
        });
        On(app, s, "TrophiesPosition", c =>
        {
            var world = c.S.TrophyBoard(null);
            var national = c.S.TrophyBoard(c.Me.Country);
            return Json(200, new
            {
                world_position = c.S.Position(world, p => p == c.Me), national_position = c.S.Position(national, p => p == c.Me),
                world_players = (uint)world.Count, national_players = (uint)national.Count,
            });
        });
        On(app, s, "TrophiesSeen", c =>
        {
            for (var i = 0; i < 4; i++)
            {
                c.Me.Earned[i] += c.Me.Pending[i];
                c.Me.Pending[i] = 0;
            }
            return Code(201);
        });
        On(app, s, "Ghosts", c =>
        {
            var track = (int)c.L("trackId");
            string Ghost(bool asked, List<RaceTime> board) => asked && board.Count > 0 ? board[0].Ghost ?? "" : "";
            var mine = c.S.Best(c.Me.Id, track);
            return Json(200, new
            {
                personal = Ghost(c.B("personal"), mine == null ? [] : [mine]),
                world = Ghost(c.B("world"), c.S.Board(track, null)),
                national = Ghost(c.B("national"), c.S.Board(track, c.Me.Country)),
            });
        });
    }
}
