// Leaderboards, trophies and achievements: track and points boards (menu and pause menu), the trophy showcase, corner badge
// and positions popup, achievements after a race — as the host builds them.
using System;
using System.IO;
using System.Linq;
using GameServer;
using GooglePlayGames;
using NordaVel;
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LeaderboardTests : GameTest
{
    /// <summary>
    /// Path prefixes of the menu board and the pause-menu board; the helpers append child names
    /// such as "Loading", "Player" or "Scroll/Rows".
    /// </summary>
    const string Board = "Menu/Content/Leaderboards/";
    const string PauseBoard = "Canvas/PauseMenu/Screen/Content/Leaderboard/";

    /// <summary>Rivals 1..count: odd ones from Germany (2), even ones from the United Kingdom (1) as the player.</summary>
    static void Rivals(GameState state, int count, Action<GameServer.Player, int> set)
    {
        lock (state.Lock)
        {
            // set runs inside the lock, so callbacks may change the new player or add times
            // without locking again.
            for (int i = 1; i <= count; i++) set(state.NewPlayer("rival-" + i, null, "Rival " + i, 1 + i % 2, new[] { 1 }), i);
        }
    }

    /// <summary>
    /// Takes no lock itself; callers hold state.Lock, either through the Rivals callback or
    /// explicitly.
    /// </summary>
    static void Time(GameState state, GameServer.Player player, long ms) => state.Times.Add(new RaceTime { PlayerId = player.Id, TrackId = 1, Ms = ms });

    static string Row(string path) => Row(TextScreen.Find(path).GetComponent<LeaderboardRowBehaviour>());

    /// <summary>
    /// Placement text carries its own dot, so a row reads like "3. Rider 01:00.250".
    /// </summary>
    static string Row(LeaderboardRowBehaviour row) => row.placement.text + " " + row.nickname.text + " " + row.points.text;

    /// <summary>
    /// Rows come in the child order of Scroll/Rows, which is the order the board displays them.
    /// </summary>
    static string[] Rows(string board) =>
        TextScreen.Find(board + "Scroll/Rows").transform.Cast<Transform>().Select(t => Row(t.GetComponent<LeaderboardRowBehaviour>())).ToArray();

    static void Loaded(string board, int rows)
    {
        // RunUntil returns false on timeout and that result is dropped, so the same condition is
        // asserted again to fail with the actual count.
        RunUntil(() => !Start.Shown(board + "Loading") && Rows(board).Length == rows);
        Assert.Equal((rows, false), (Rows(board).Length, Start.Shown(board + "Loading")));
        Assert.Empty(FrameLoop.Exceptions);
    }

    static void ToTrackBoard()
    {
        RaceTests.ToTracks();
        Start.Click("Menu/Content/Tracks/Tiles/TrackTile(Clone)");
        Start.Until("Menu/Content/Track/Leaderboard");
        Start.Click("Menu/Content/Track/Leaderboard");
    }

    static void ScrollDown(string board)
    {
        // Scrolls to the end and back; each command must answer an empty string, and reaching the
        // end is what asks the board for the next page.
        Assert.Equal("", TextScreen.Execute("scroll " + board + "Scroll 1"));
        Assert.Equal("", TextScreen.Execute("scroll " + board + "Scroll 0"));
    }

    static void ToRace()
    {
        GameSettings.settings.Profile.Tutorial.FirstLapCompleted();
        SceneManager.LoadScene("track-1");
        FrameLoop.Step();
        // Returns only once the race timer runs, so callers can pause or drive laps right away.
        Start.Until(() => GameObject.Find("RaceTimeManager")?.GetComponent<RaceTimeController>().IsTimeRunning() == true);
    }

    [Fact]
    public void ATracksBoardPagesWorldAndNationalTimesWithThePlayersRowAndLoadsMoreOnScroll()
    {
        var state = StartServer();
        Start.ToMainMenu();
        // Rivals get 60100 to 66000 ms; the player's 60250 falls between Rival 2 and Rival 3, so
        // the player ranks third in the world.
        Rivals(state, 60, (rival, i) => Time(state, rival, 60000 + i * 100));
        lock (state.Lock) Time(state, state.Players[0], 60250);
        ToTrackBoard();
        Loaded(Board, 50);
        Assert.Equal(("Leaderboard - Harbour", "TIME"), (Start.Text(Board + "Title"), Start.Text(Board + "ValueTitle")));
        Assert.Equal(new[] { "1. Rival 1 01:00.100", "2. Rival 2 01:00.200", "3. Rider 01:00.250" }, Rows(Board).Take(3));
        Assert.Equal("3. Rider 01:00.250", Row(Board + "Player"));

        ScrollDown(Board);
        // 60 rivals plus the player give 61 rows once the second page arrives.
        Loaded(Board, 61);
        Assert.Equal("61. Rival 60 01:06.000", Rows(Board).Last());

        Start.Click(Board + "National");
        // Only even rivals share the player's country: 30 of them plus the player make 31 rows,
        // with Rival 2's 60200 ahead of the player.
        Loaded(Board, 31);
        Assert.Equal(new[] { "1. Rival 2 01:00.200", "2. Rider 01:00.250" }, Rows(Board).Take(2));
        Assert.Equal("2. Rider 01:00.250", Row(Board + "Player"));
        var stats = GameSettings.settings.getTrackStatistic("track-1");
        // Ranks and records are kept as numbers, times in seconds, e.g. 60100 ms becomes 60.1.
        Assert.Equal((3u, 60.1f, 2u, 60.2f, 60.25f), (stats.WorldRank, stats.WorldRecord, stats.NationalRank, stats.NationalRecord, stats.RoundTime));
        Start.Click("Menu/Footer/Back");
        Start.Until("Menu/Content/Track/Start");
    }

    [Fact]
    public void ThePauseMenuShowsTheServersBoardsAndOfflineTheBundledOne()
    {
        var state = StartServer();
        Start.ToMainMenu();
        // Times of 62000, 63000 and 64000 ms; the player has none, hence the dashed player row.
        Rivals(state, 3, (rival, i) => Time(state, rival, 61000 + i * 1000));
        ToRace();
        Start.Click("Canvas/RaceInterface/Pause(Clone)");
        Start.Until("Canvas/PauseMenu/Screen/Content/PauseMenu/Leaderboard");
        Start.Click("Canvas/PauseMenu/Screen/Content/PauseMenu/Leaderboard");
        Loaded(PauseBoard, 3);
        Assert.Equal(new[] { "1. Rival 1 01:02.000", "2. Rival 2 01:03.000", "3. Rival 3 01:04.000" }, Rows(PauseBoard));
        Assert.Equal("---. Rider --:--.---", Row(PauseBoard + "Player"));
        Start.Click(PauseBoard + "National");
        Loaded(PauseBoard, 1);
        // Rival 2 is the only rival of the player's country.
        Assert.Equal("1. Rival 2 01:03.000", Rows(PauseBoard).Single());

        // Not signed in: the bundled board of the track's parity (track 1 → "track1"), with its sample player row.
        UnityEngine.Object.DestroyImmediate(Singleton<Api>.GetInstance().gameObject);
        ToRace();
        Start.Click("Canvas/RaceInterface/Pause(Clone)");
        Start.Until("Canvas/PauseMenu/Screen/Content/PauseMenu/Leaderboard");
        Start.Click("Canvas/PauseMenu/Screen/Content/PauseMenu/Leaderboard");
        // Twelve rows come from the bundled text rather than the server.
        Loaded(PauseBoard, 12);
        Assert.Equal(("1. Maverick 00:58.418", "12. Late Braker 01:03.703"), (Rows(PauseBoard).First(), Rows(PauseBoard).Last()));
        Assert.Equal("512. guest 04:16.000", Row(PauseBoard + "Player"));
    }

    [Fact]
    public void ThePointsBoardRanksMultiplayerPlayersWorldAndNationalAndTheTooltipGoesOnceOpenedForGood()
    {
        var state = StartServer();
        Start.ToMainMenu();
        // Points 100 to 500; the player's 250 sits between Rival 3 and Rival 2, so fourth.
        Rivals(state, 5, (rival, i) => { rival.Points = 100 * i; rival.Races = 1; });
        lock (state.Lock) (state.Players[0].Points, state.Players[0].Races) = (250, 1);
        Assert.Equal("See the best players here!", Start.Text("Menu/Content/MainMenu/Leaderboards/Tooltip(Clone)/Text"));

        Start.Click("Menu/Content/MainMenu/Leaderboards");
        Loaded(Board, 6);
        Assert.Equal(("Leaderboard - Multiplayer", "POINTS"), (Start.Text(Board + "Title"), Start.Text(Board + "ValueTitle")));
        Assert.Equal(new[] { "1. Rival 5 500", "2. Rival 4 400", "3. Rival 3 300", "4. Rider 250", "5. Rival 2 200", "6. Rival 1 100" }, Rows(Board));
        Assert.Equal("4. Rider 250", Row(Board + "Player"));
        Start.Click(Board + "National");
        Loaded(Board, 3);
        Assert.Equal(new[] { "1. Rival 4 400", "2. Rider 250", "3. Rival 2 200" }, Rows(Board));
        Assert.Equal("2. Rider 250", Row(Board + "Player"));
        // World and National are clicked one frame apart, so two requests overlap.
        Start.Click(Board + "World");
        FrameLoop.Step();
        Start.Click(Board + "National");
        Loaded(Board, 3);
        // Two more frames give the World reply time to arrive; the rows must still be the national
        // ones.
        FrameLoop.Run(2);
        Assert.Equal(new[] { "1. Rival 4 400", "2. Rider 250", "3. Rival 2 200" }, Rows(Board));

        Start.Click("Menu/Footer/Back");
        Start.Until("Menu/Content/MainMenu");
        // The tooltip stays gone after the board has been opened once, and the tutorial flag
        // records it.
        Assert.Null(TextScreen.Find("Menu/Content/MainMenu/Leaderboards/Tooltip(Clone)"));
        Assert.True(GameSettings.settings.Profile.Tutorial.Leaderboard());
        // With the saved profile deleted, opening the board again must not write the profile back,
        // which the final Null checks.
        GameSettings.settings.delete(GameSettings.settings.Profile);
        Start.Click("Menu/Content/MainMenu/Leaderboards");
        Loaded(Board, 6);
        Assert.Null(GameSettings.settings.load<Profile>(GameSettings.settings.Profile));
    }

    [Fact]
    public void ATrackBoardStopsAt200RowsAndWithoutAnOwnTimeThePlayersRowHasNoRankOrTime()
    {
        var state = StartServer();
        Start.ToMainMenu();
        // 260 rivals at 60010 to 62600 ms; the board fills in pages of 50.
        Rivals(state, 260, (rival, i) => Time(state, rival, 60000 + i * 10));
        ToTrackBoard();
        Loaded(Board, 50);
        Assert.Equal("---. Rider --:--.---", Row(Board + "Player"));
        // Three more scrolls bring 100, 150 and 200 rows.
        for (int rows = 100; rows <= 200; rows += 50)
        {
            ScrollDown(Board);
            Loaded(Board, rows);
        }
        // A scroll past 200 rows adds nothing; Rival 200's 62000 ms stays last.
        ScrollDown(Board);
        FrameLoop.Run(2);
        Assert.Equal((200, "200. Rival 200 01:02.000"), (Rows(Board).Length, Rows(Board).Last()));
        // Exactly four page requests reached the server, so the cap stops a fifth.
        lock (state.Lock) Assert.Equal(4, state.Calls.Count(call => call.Endpoint == "Leaderboards"));
        Assert.Empty(FrameLoop.Exceptions);
    }

    [Fact]
    public void OfflineATrackBoardIsTheBundledTextOfTheTrackIdsParity()
    {
        var go = new GameObject("Boards");
        // The component is added while the object is inactive, so set-up that runs on activation
        // already sees tracksList and track.
        go.SetActive(false);
        var lists = go.AddComponent<LeaderboardsListBehaviour>();
        lists.tracksList = GameData.Tracks;
        lists.track = "track";
        go.SetActive(true);

        // Track 5 is unknown and odd like track 1, so it uses the same bundled text; that text
        // ends at row 12, so a request for five rows from 11 returns only two, and loading is
        // already finished.
        var unknown = lists.getTrackProvider(5).loadRange(11, 5);
        Assert.Equal(new[] { "11. Pit Boss 01:02.897", "12. Late Braker 01:03.703" }, unknown.getRows().Select(r => r.ToString()));
        Assert.Equal(("512. guest 04:16.000", false), (unknown.GetPlayerRow().ToString(), unknown.isLoading));
        Assert.Contains(Debug.Lines, line => line.Contains("UnknownTrack"));
    }

    /// <summary>The player with 3 bronze (1 new), 1 silver and 1 new gold; rivals: 10 bronze abroad, 1 at home.</summary>
    GameState WithPendingTrophies()
    {
        var state = StartServer();
        Start.ToMainMenu();
        lock (state.Lock)
        {
            (state.Players[0].Earned, state.Players[0].Pending) = (new uint[] { 2, 1, 0, 0 }, new uint[] { 1, 0, 1, 0 });
        }
        Rivals(state, 2, (rival, i) => rival.Earned[0] = i == 1 ? 10u : 1u);
        // Restarts on the same data folder and signs in with the device account, so the menu is
        // built from the changed server counts.
        Start.Restart(dataPath);
        Start.DeviceAccount();
        return state;
    }

    [Fact]
    public void TheShowcaseCountsTrophiesReportsTheNewOnesSeenAndThePositionsPopupSavesThePlacement()
    {
        var state = WithPendingTrophies();
        // The header counts earned plus pending, 3 + 2 = 5, and the badge shows the two pending
        // ones.
        Assert.Equal(("5", "+2"), (Start.Text("Menu/Header/Trophies"), Start.Text("Menu/Content/MainMenu/Profile/Pendings/Count")));
        Assert.False(Start.Shown("Menu/Content/MainMenu/Profile/New"));

        Start.Click("Menu/Content/MainMenu/Profile");
        FrameLoop.Step();
        const string ShowCase = "Menu/Content/Profile/ShowCase/";
        // At first only earned trophies show; after the server confirms, the pending bronze and
        // gold move into the counts.
        Assert.Equal(("2", "1", "0"), (Start.Text(ShowCase + "Bronze/Count"), Start.Text(ShowCase + "Silver/Count"), Start.Text(ShowCase + "Gold/Count")));
        Start.Until(() => Start.Text(ShowCase + "Bronze/Count") == "3" && Start.Text(ShowCase + "Gold/Count") == "1");
        Assert.False(Start.Shown(ShowCase + "Loading"));
        // On the server the pending counts are moved into the earned ones and pending drops to
        // zero.
        lock (state.Lock) Assert.Equal(new uint[] { 3, 1, 1, 0, 0, 0, 0, 0 }, state.Players[0].Earned.Concat(state.Players[0].Pending));

        Assert.True(Start.Shown("Menu/Content/Profile/Positions/Tooltip(Clone)"));
        Start.Click("Menu/Content/Profile/Positions");
        Start.Until("Menu/Popups/TrophiesPositions");
        // Five trophies trail Rival 1's ten abroad, giving 2nd in the world, and beat Rival 2's
        // one at home, giving 1st nationally.
        Assert.Equal(("2nd", "1st"), (Start.Text("Menu/Popups/TrophiesPositions/World"), Start.Text("Menu/Popups/TrophiesPositions/National")));
        Assert.Equal((2u, 1u), (GameSettings.settings.getTrophiesPositions().worldRank, GameSettings.settings.getTrophiesPositions().nationalRank));
        // The placement is saved under the device id folder set up by the base class.
        Assert.True(File.Exists(Path.Combine(dataPath, "device-1", "trophiesPositions.dat")));
        Assert.True(GameSettings.settings.Profile.Tutorial.TrophiesPositions());
        Start.Click("Menu/Popups/TrophiesPositions/Accept");
        Assert.False(Start.Shown("Menu/Popups/TrophiesPositions"));

        Start.Click("Menu/Footer/Back");
        Start.Until("Menu/Content/MainMenu");
        Assert.False(Start.Shown("Menu/Content/MainMenu/Profile/Pendings"));
    }

    [Fact]
    public void WithoutTheServerTrophiesStayPendingAndNoPositionsAreShown()
    {
        WithPendingTrophies();
        // Nulled so the base Dispose does not dispose the server a second time.
        server.Dispose();
        server = null;
        Start.Click("Menu/Content/MainMenu/Profile");
        FrameLoop.Run(1);
        Assert.False(Start.Shown("Menu/Content/Profile/ShowCase/Loading"));
        Assert.Equal("2", Start.Text("Menu/Content/Profile/ShowCase/Bronze/Count"));
        // Without the server the two pending trophies are neither counted nor cleared.
        Assert.Equal(2u, PlayerState.GetInstance().GetTrophies().pendings);

        Start.Click("Menu/Content/Profile/Positions");
        FrameLoop.Run(1);
        Assert.False(Start.Shown("Menu/Popups/TrophiesPositions") || Start.Shown("Menu/Content/Profile/Positions/Loading"));
        // A world rank of 0 means no positions were saved.
        Assert.Equal(0u, GameSettings.settings.getTrophiesPositions().worldRank);
        Start.Click("Menu/Footer/Back");
        Start.Until("Menu/Content/MainMenu");
        Assert.Equal("+2", Start.Text("Menu/Content/MainMenu/Profile/Pendings/Count"));
        Assert.True(Start.Shown("Menu/Content/MainMenu/Profile/Pendings"));
    }

    [Fact]
    public void AchievementsOfACleanFastRaceReachGooglePlayWhenSignedIn()
    {
        // The fake platform's dictionaries are static and outlive a test, so they are cleared
        // first.
        PlayGamesPlatform.Progress.Clear();
        PlayGamesPlatform.Increments.Clear();
        var state = StartServer();
        // A player known by the Google Play id, signed in through the environment variable before
        // the intro runs.
        lock (state.Lock) state.NewPlayer(null, "gpg-1", "Ace", 1, new[] { 1 });
        Environment.SetEnvironmentVariable("GPG_PLAYER_ID", "gpg-1");
        Start.Intro();
        Start.Until("Menu/Content/MainMenu");
        ToRace();
        RaceTests.Lap(62);
        Start.Until("Canvas/EndRace/Screen/Content/RaceStats/RaceTime", 20);
        // A clean race adds one to the incremental achievement; the three others are reported as
        // complete, while the 225 top-speed one is not reached.
        Assert.Equal(1, PlayGamesPlatform.Increments["ACHIEVEMENT_ID_CLEAN_RACES"]);
        foreach (var id in new[] { "ACHIEVEMENT_ID_TOP_SPEED_200", "ACHIEVEMENT_ID_NO_PENALTIES", "ACHIEVEMENT_ID_PLACEHOLDER" })
        {
            Assert.Equal(100, PlayGamesPlatform.Progress[id]);
        }
        Assert.False(PlayGamesPlatform.Progress.ContainsKey("ACHIEVEMENT_ID_TOP_SPEED_225"));
    }

    [Fact]
    public void OnADeviceAccountNoAchievementIsReported()
    {
        PlayGamesPlatform.Progress.Clear();
        PlayGamesPlatform.Increments.Clear();
        StartServer();
        Start.ToMainMenu();
        ToRace();
        RaceTests.Lap(62);
        Start.Until("Canvas/EndRace/Screen/Content/RaceStats/RaceTime", 20);
        Assert.Empty(PlayGamesPlatform.Progress);
        Assert.Empty(PlayGamesPlatform.Increments);
        // Neither reports nor log lines of reports appear when signed in only with the device
        // account.
        Assert.DoesNotContain(Debug.Lines, line => line.StartsWith("GooglePlayGames: achievement"));
    }

    // Failed requests, and a page asked for before the previous one arrived.

    static string[] Texts(LeaderboardScores scores) => scores.getRows().Select(r => r.ToString()).ToArray();

    [Fact]
    public void WithoutTheServerTheBoardsFinishLoadingEmpty()
    {
        // The server runs long enough to reach the main menu, then is disposed so every board
        // request fails.
        StartServer();
        Start.ToMainMenu();
        server.Dispose();
        server = null;
        Start.Click("Menu/Content/MainMenu/Leaderboards");
        // Waiting for the loading indicator first keeps Loaded from passing before the request has
        // even started.
        Start.Until(Board + "Loading");
        Loaded(Board, 0);
        Start.Click("Menu/Footer/Back");
        Start.Until("Menu/Content/MainMenu");
        ToTrackBoard();
        Start.Until(Board + "Loading");
        Loaded(Board, 0);
    }

    [Fact]
    public void EachOfTwoPagesAskedForAtOnceGetsItsOwnRows()
    {
        var state = StartServer();
        Start.ToMainMenu();
        Rivals(state, 4, (rival, i) => { rival.Points = 100 * i; rival.Races = 1; Time(state, rival, 60000 + i * 100); });
        var points = new PointsLeaderboardProvider(Singleton<Api>.GetInstance());
        // Both pages are requested before either reply arrives, on the points board and on track
        // 1's board.
        var (first, second) = (points.loadRange(1, 2), points.loadRange(3, 2));
        var track = new ApiLeaderboardProvider(Singleton<Api>.GetInstance(), 1);
        var (top, next) = (track.loadRange(1, 2), track.loadRange(3, 2));
        // The short two-second wait is not checked; the row assertions below report any page still
        // missing.
        RunUntil(() => !first.isLoading && !second.isLoading && !top.isLoading && !next.isLoading, 2);
        Assert.Equal(new[] { "1. Rival 4 400", "2. Rival 3 300" }, Texts(first));
        // Points rank high to low, so ranks 3 and 4 are Rival 2 and Rival 1; track times rank low
        // to high.
        Assert.Equal(new[] { "3. Rival 2 200", "4. Rival 1 100" }, Texts(second));
        Assert.Equal(new[] { "1. Rival 1 01:00.100", "2. Rival 2 01:00.200" }, Texts(top));
        Assert.Equal(new[] { "3. Rival 3 01:00.300", "4. Rival 4 01:00.400" }, Texts(next));
    }
}
