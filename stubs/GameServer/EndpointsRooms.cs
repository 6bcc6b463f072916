// Stand-in for the game's server: multiplayer rooms (lobby, schedule on the server clock, race times, results and rewards).
namespace GameServer;

public static partial class Endpoints
{
    private const int BotIds = 1_000_000_000;

    // Closes a lobby once it is full or its wait is over; empty seats get bots (they never post a time) so the
    // client sees a full lobby, then the race is scheduled after the start countdown.
    private static void Tick(GameState s, Room r, double now)
    {
        if (!r.Open || r.Users.Count < r.Size && now < r.Created + s.LobbySeconds)
        {
            return;
        }
        var closed = r.Users.Count >= r.Size ? now : r.Created + s.LobbySeconds;
        for (var n = 1; r.Users.Count < r.Size; n++)
        {
            r.Users.Add(new RoomUser { Id = BotIds + n, Nickname = "Bot " + n, Country = r.Users[0].Country, Bot = true });
        }
        r.RaceStart = closed + s.StartCountdownSeconds;
        r.RaceEnd = r.RaceStart + r.Length;
    }

    private static object UserData(GameState s, RoomUser u)
    {
        var p = u.Bot ? null : s.Player(u.Id);
        return new { id = u.Id, nickname = u.Nickname, country = u.Country, points = p?.Points ?? 0, fuel = (byte)(p?.Fuel ?? 0) };
    }

    private static object RoomData(Call c, Room r) => new
    {
        id = r.Id, max_players = r.Size, length = r.Length, race_start_time = r.RaceStart, race_end_time = r.RaceEnd,
        now = c.Now, track = r.Track, users = r.Users.Select(u => UserData(c.S, u)).ToArray(),
    };

    private static Room FindRoom(Call c)
    {
        var r = c.S.Rooms.Find(x => x.Id == (uint)c.L("roomId"));
        if (r != null)
        {
            Tick(c.S, r, c.Now);
        }
        return r;
    }

    private static void MapRooms(WebApplication app, GameState s)
    {
        On(app, s, "FindRoom", c =>
        {
            c.S.Rooms.ForEach(r => Tick(c.S, r, c.Now));
            var mine = c.S.Rooms.Find(r => r.Results == null && (r.Open || c.Now < r.RaceEnd) && r.Users.Any(u => u.Id == c.Me.Id));
            if (mine != null)
            {
                return Json(200, RoomData(c, mine));
            }
            if (c.Me.Fuel < c.S.RoomFuelCost)
            {
                return Code(412);
            }
            c.Me.Fuel -= c.S.RoomFuelCost;
            var room = c.S.Rooms.Find(r => r.Open && r.Users.Count < r.Size);
            var created = room == null;
            if (created)
            {
                var tracks = c.Me.Tracks.Order().ToList();
                var id = c.S.NextRoomId++;
                var track = c.S.RoomTrack != 0 ? c.S.RoomTrack : tracks.Count > 0 ? tracks[(int)((id - 1) % tracks.Count)] : 1;
                room = new Room { Id = id, Size = c.S.RoomSize, Length = c.S.RaceSeconds, Track = track, Created = c.Now };
                c.S.Rooms.Add(room);
            }
            room.Users.Add(new RoomUser { Id = c.Me.Id, Nickname = c.Me.Nickname, Country = c.Me.Country });
            Tick(c.S, room, c.Now);
            return Json(created ? 201 : 200, RoomData(c, room));
        });
        On(app, s, "RoomTick", c =>
        {
            var r = FindRoom(c);
            return r == null ? Code(404) : Json(200, RoomData(c, r));
        });
        On(app, s, "LeaveRoom", c =>
        {
            var r = FindRoom(c);
            if (r == null)
            {
                return Code(404);
            }
            if (r.Open && r.Users.RemoveAll(u => u.Id == c.Me.Id) > 0)
            {
                c.Me.Fuel += c.S.RoomFuelCost;
                if (r.Users.Count == 0)
                {
                    c.S.Rooms.Remove(r);
                }
            }
            return Code(200);
        });
        On(app, s, "RoomRaceTime", c =>
        {
            var r = FindRoom(c);
            var ms = c.L("timeMs");
            if (r == null || r.Open || r.Results != null || ms <= 0 || !r.Users.Any(u => u.Id == c.Me.Id))
            {
                return Code(r == null ? 404 : 409);
            }
            if (!r.Times.TryGetValue(c.Me.Id, out var best) || ms < best.Ms)
            {
                r.Times[c.Me.Id] = new RaceTime { PlayerId = c.Me.Id, TrackId = r.Track, Ms = ms, Splits = c.Ls("splitsMs"), Ghost = c.Str("ghostBase64"), At = c.Now };
            }
            return Code(201);
        });
        On(app, s, "RoomRaceTimes", c =>
        {
            var r = FindRoom(c);
            if (r == null)
            {
                return Code(404);
            }
            var times = r.Times.Values.OrderBy(t => t.Ms).ThenBy(t => t.At).Select((t, i) => new
            {
                user = UserData(c.S, r.Users.Find(u => u.Id == t.PlayerId)), time = t.Ms, split_times = t.Splits, position = (byte)(i + 1), ghost = t.Ghost ?? "",
            });
            return Json(200, times.ToArray());
        });
        On(app, s, "FinishRoom", c =>
        {
            var r = FindRoom(c);
            if (r == null)
            {
                return Code(404);
            }
            if (r.Open || !r.Users.Any(u => u.Id == c.Me.Id))
            {
                return Code(409);
            }
            if (r.Results == null)
            {
                Finish(c.S, r);
            }
            var results = r.Results.Select(x => new
            {
                dnf = x.Dnf, user = UserData(c.S, r.Users.Find(u => u.Id == x.UserId)), time = x.Time, place = x.Place,
                race_points = x.RacePoints, total_points = x.TotalPoints, race_fuel = x.RaceFuel, race_coins = x.RaceCoins,
            }).ToArray();
            return Json(200, new { results, world_rank = r.Ranks[c.Me.Id].World, national_rank = r.Ranks[c.Me.Id].National });
        });
    }

    // Places by best time (no time = dnf, place 0); the winner gains 10 points per opponent, others lose 10 per
    // place behind; coins by place, 1 fuel for the winner. Granted once, when the first player asks for results.
    private static void Finish(GameState s, Room r)
    {
        var n = r.Users.Count;
        var finishers = r.Users.Where(u => r.Times.ContainsKey(u.Id)).OrderBy(u => r.Times[u.Id].Ms).ThenBy(u => r.Times[u.Id].At).ToList();
        var players = r.Users.Where(u => !u.Bot).Select(u => s.Player(u.Id)).ToList();
        uint Rank(Player p, int? country) => s.Position(s.PointsBoard(country), x => x == p);
        var before = players.ToDictionary(p => p.Id, p => (world: Rank(p, null), national: Rank(p, p.Country)));
        r.Results = r.Users.Select(u =>
        {
            var place = finishers.IndexOf(u) + 1;
            var p = u.Bot ? null : s.Player(u.Id);
            var result = new RoomResult
            {
                UserId = u.Id, Dnf = place == 0, Time = place == 0 ? 0 : r.Times[u.Id].Ms, Place = place,
                RacePoints = place == 1 ? 10 * (n - 1) : place == 0 ? -10 * (n - 1) : -10 * (place - 1),
                RaceFuel = (byte)(place == 1 ? 1 : 0), RaceCoins = (ushort)(place == 0 ? 0 : 25 * (n + 1 - place)),
            };
            result.TotalPoints = Math.Max(0, (p?.Points ?? 0) + result.RacePoints);
            if (p != null)
            {
                p.Points = result.TotalPoints;
                p.MaxPoints = Math.Max(p.MaxPoints, p.Points);
                p.Races++;
                p.WinsInRow = result.RacePoints > 0 ? p.WinsInRow + 1 : 0;
                p.Wins += result.RacePoints > 0 ? 1u : 0u;
                p.MaxWinsInRow = Math.Max(p.MaxWinsInRow, p.WinsInRow);
                p.Coins += result.RaceCoins;
                p.Fuel += result.RaceFuel;
            }
            return result;
        }).OrderBy(x => x.Place == 0).ThenBy(x => x.Place).ToList();
        foreach (var p in players)
        {
            var world = s.PointsBoard(null).Count;
            var national = s.PointsBoard(p.Country).Count;
            var (fromWorld, fromNational) = before[p.Id];
            r.Ranks[p.Id] = (
                new { from = fromWorld == 0 ? (uint)world : fromWorld, to = Rank(p, null), total = (ulong)world },
                new { from = fromNational == 0 ? (uint)national : fromNational, to = Rank(p, p.Country), total = (ulong)national });
        }
    }
}
