// Multiplayer: the menu tiles, the lobby, the race in a room, the room's finish with its rewards, the stats — as the host builds them.
using System.Linq;
using System.Net.Http;
using NordaVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Start;

/// <summary>
/// These tests create the device account on the test server themselves. Other players' requests are
/// posted over HTTP with an X-User-Id header, while the game plays the local player with id 1.
/// </summary>
public class MultiplayerTests : GameTest
{
    /// <summary>
    /// Object path prefixes shared by the lobby and in-race HUD assertions.
    /// </summary>
    const string Lobby = "Menu/Content/MultiplayerLobby/Lobby/";
    const string Hud = "Canvas/RaceInterface/";

    /// <summary>A known device account with <paramref name="trophies"/> trophies (and what <paramref name="more"/> sets), started to the main menu.</summary>
    GameServer.GameState ToMenu(uint trophies = 2, System.Action<GameServer.Player> more = null)
    {
        var state = StartServer();
        lock (state.Lock)
        {
            // The account is created on the server before Intro, so the device-account sign-in
            // finds it. Earned[0] sets the trophy count that gates the multiplayer tile, and the
            // default of 2 unlocks it.
            var player = state.NewPlayer("device-1", null, "Rider", 1, new[] { 1 });
            player.Earned[0] = trophies;
            more?.Invoke(player);
        }
        Start.Intro();
        // The intro's Google Play failure popup offers the device account, and the test takes it.
        Start.Click("Intro/GooglePlayFailed/DeviceAccount");
        // Sign-in and the menu load are given up to 30 s.
        Start.Until("Menu/Content/MainMenu", 30);
        return state;
    }

    /// <summary>
    /// Opens the multiplayer footer, presses Race to look for a room, and waits for the lobby
    /// title.
    /// </summary>
    static void ToLobby()
    {
        Start.Click("Menu/Content/MainMenu/Multiplayer");
        Start.Until("Menu/Footer/MultiplayerButtons/Race");
        Start.Click("Menu/Footer/MultiplayerButtons/Race");
        Start.Until(Lobby + "Title");
    }

    /// <summary>Another device's call to the server, as that player.</summary>
    string Post(int userId, string endpoint, string json = "{}")
    {
        // Sends synchronously and returns the status code and body as one string, such as "201 …".
        // Callers therefore check the outcome with StartsWith.
        using var http = new HttpClient();
        var request = new HttpRequestMessage(HttpMethod.Post, server.Url + "/" + endpoint) { Content = new StringContent(json) };
        request.Headers.Add("X-User-Id", userId.ToString());
        using var response = http.Send(request);
        return (int)response.StatusCode + " " + response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>The other device's room time with its splits and ghost.</summary>
    string RoomTime(int userId, uint room, long ms) => Post(userId, "RoomRaceTime",
        "{\"roomId\":" + room + ",\"timeMs\":" + ms + ",\"splitsMs\":[" + ms / 3 + "," + ms * 2 / 3 + "],\"ghostBase64\":\"" + RaceTests.Ghost(20) + "\"}");

    /// <summary>
    /// Registers a second player named Rival on device-2 and returns its server id, which callers
    /// pass to Post as the user id.
    /// </summary>
    int Rival(GameServer.GameState state)
    {
        lock (state.Lock) return state.NewPlayer("device-2", null, "Rival", 2, new[] { 1 }).Id;
    }

    /// <summary>Into a room of two with <paramref name="rival"/>, to the lights going out on its track.</summary>
    uint ToRoomRace(GameServer.GameState state, int rival, uint seconds = 90)
    {
        // A room size of 2 means the rival's FindRoom fills the room. The race length defaults to
        // 90 s.
        lock (state.Lock) (state.RoomSize, state.RaceSeconds) = (2, seconds);
        ToLobby();
        // The rival's FindRoom must answer 200 for the room to fill.
        Assert.StartsWith("200", Post(rival, "FindRoom"));
        // Set before the track loads so the first-lap tutorial does not stop the race.
        GameSettings.settings.Profile.Tutorial.FirstLapCompleted();
        Start.Until(Hud + "Opponents(Clone)", 30);
        Start.Until(() => RaceTests.Clock.IsTimeRunning());
        // The single room is the one both players are in, and its id is what RoomTime posts.
        lock (state.Lock) return state.Rooms.Single().Id;
    }

    [Fact]
    public void TheMultiplayerTileNeedsTrophiesAndLeadsToTheRaceTileWithItsFuelCost()
    {
        // One trophy, one short of the two needed, shows 2 in TrophiesNeeded and keeps the tile
        // locked.
        var state = ToMenu(trophies: 1);
        Assert.Equal("2", Text("Menu/Content/MainMenu/Multiplayer/Locked/TrophiesNeeded"));
        Assert.False(Start.Shown("Menu/Content/MainMenu/Multiplayer/Unlocked"));
        Start.Click("Menu/Content/MainMenu/Multiplayer");
        Assert.Equal("Earn more trophies in races to unlock multiplayer.", Text("Menu/MultiplayerLocked/Message"));
        Assert.True(Start.Shown("Menu/MultiplayerLocked"));
        FrameLoop.Run(1);
        // Tapping the locked tile shows a popup but never opens the multiplayer footer.
        Assert.False(Start.Shown("Menu/Footer/MultiplayerButtons"));

        // After the trophies are raised to 2 on the server, a restart unlocks the tile.
        lock (state.Lock) state.Players.Single().Earned[0] = 2;
        Start.Restart(dataPath);
        Start.DeviceAccount();
        Start.Until("Menu/Content/MainMenu/Multiplayer/Unlocked", 1);
        Assert.False(Start.Shown("Menu/Content/MainMenu/Multiplayer/Locked"));
        Start.Click("Menu/Content/MainMenu/Multiplayer");
        Start.Until("Menu/Footer/MultiplayerButtons/Race");
        // The race button shows a fuel cost of 1.
        Assert.Equal("1", Text("Menu/Footer/MultiplayerButtons/Race/FuelCost"));
        Start.Click("Menu/Footer/Back");
        Start.Until("Menu/Content/MainMenu");
    }

    [Fact]
    public void TheLobbyIsLeftOrFillsCountsDownSortsThePlayersByTimeAndLoadsTheTrack()
    {
        var state = ToMenu();
        // Gives a room of two and a 20 s countdown once it fills.
        lock (state.Lock) (state.RoomSize, state.StartCountdownSeconds) = (2, 20);
        ToLobby();
        Start.Until(() => Text(Lobby + "Player1/Nickname") == "Rider");
        Assert.Equal(("Waiting for players", "Harbour", "Not started", "----------"), (Text(Lobby + "Title"), Text(Lobby + "Track"), Text(Lobby + "Time"), Text(Lobby + "Player2/Nickname")));
        // Start stays disabled while the lobby waits for players.
        Assert.False(Start.Find<UnityEngine.UI.Button>(Lobby + "Start").interactable);
        int fuel;
        lock (state.Lock) fuel = state.Players.Single().Fuel;
        // Leaving removes the room and gives back the fuel taken for it, fuel + 1 compared with
        // the value read while in the lobby.
        Start.Click(Lobby + "Leave");
        Start.Until("Menu/Footer/MultiplayerButtons/Race");
        lock (state.Lock) Assert.Equal((0, fuel + 1), (state.Rooms.Count, state.Players.Single().Fuel));

        Start.Click("Menu/Footer/MultiplayerButtons/Race");
        Start.Until(Lobby + "Title");
        var rival = Rival(state);
        Assert.StartsWith("200", Post(rival, "FindRoom"));
        // The rival joining fills the room. Within 6 s the title changes and the rival is listed
        // second.
        Start.Until(() => Text(Lobby + "Title") == "The race starts soon", 6);
        Assert.Equal("Rival", Text(Lobby + "Player2/Nickname"));
        // The countdown text reads 0:1x once fewer than 20 s remain, and Leave is hidden from then
        // on.
        Start.Until(() => Text(Lobby + "Start/Text").StartsWith("0:1"), 2);
        Assert.False(Start.Shown(Lobby + "Leave"));
        uint room;
        lock (state.Lock) room = state.Rooms.Single().Id;
        // The rival posts 61 000 ms and gets 201. The lobby re-sorts by time, with the rival first
        // at 01:01.000 and Rider, who has no time, second.
        Assert.StartsWith("201", RoomTime(rival, room, 61000));
        Start.Until(() => Text(Lobby + "Player1/Nickname") == "Rival", 11);
        Assert.Equal(("01:01.000", "Rider"), (Text(Lobby + "Player1/RaceTime"), Text(Lobby + "Player2/Nickname")));
        // The tutorial is marked done so the track loaded when the countdown ends starts racing.
        GameSettings.settings.Profile.Tutorial.FirstLapCompleted();
        Start.Until(Hud + "Opponents(Clone)", 25);
        Assert.Equal("track-1", SceneManager.GetActiveScene().name);
        Assert.Empty(FrameLoop.Exceptions);
    }

    [Fact]
    public void ARoomWhoseStartHasPassedShowsNoCountdownLeft()
    {
        var state = ToMenu();
        // A countdown of 0 puts the start immediately after the room fills.
        lock (state.Lock) (state.RoomSize, state.StartCountdownSeconds) = (2, 0);
        // Posting as user 1, the local account, gets 201 before the rival's FindRoom gets 200, all
        // before the game opens the lobby.
        Assert.StartsWith("201", Post(1, "FindRoom"));
        Assert.StartsWith("200", Post(Rival(state), "FindRoom"));
        // Advancing the server clock by 2 s puts the start in the past. The lobby then shows Race
        // in progress with a running time and an enabled start button instead of a countdown.
        state.Clock.Advance(2);
        FrameLoop.Run(3);
        ToLobby();
        Start.Until(() => Text(Lobby + "Title") == "Race in progress" && Text(Lobby + "Time").Contains(":"), 2);
        Assert.Equal("start", Text(Lobby + "Start/Text"));
        Assert.True(Start.Find<UnityEngine.UI.Button>(Lobby + "Start").interactable);
    }

    [Fact]
    public void TheRoomRaceShowsStandingsGapsAndTheOthersTimesAndUploadsTheOwnTimeWithItsGhost()
    {
        var state = ToMenu();
        var rival = Rival(state);
        var room = ToRoomRace(state, rival);
        // The rival's 45 s time is in before the first split, so the position reads -/2 and the
        // remaining time reads 1:2x of the 90 s race.
        RoomTime(rival, room, 45000);
        Assert.Equal("-/2", Text(Hud + "Opponents(Clone)/Position"));
        Assert.Matches("^1:2[0-9]$", Text(Hud + "Opponents(Clone)/RemainingTime"));
        Do("drive 200");
        FrameLoop.Run(10);
        // Reaching split 1 behind a rival who has already finished makes the position 2/2.
        Do("trigger Track/Split1 Formula");
        Start.Until(() => Text(Hud + "Opponents(Clone)/Position") == "2/2", 1);
        Start.Click(Hud + "Pause(Clone)");
        Start.Until("Canvas/PauseMenu/Screen/Content/PauseMenu/Leaderboard");
        Start.Click("Canvas/PauseMenu/Screen/Content/PauseMenu/Leaderboard");
        const string Paused = "Canvas/PauseMenu/Screen/Content/Lobby/";
        Start.Until(Paused + "Player1");
        // The pause leaderboard lists the rival first with 00:45.000 and Rider second.
        Assert.Equal(("Rival", "00:45.000", "Rider"), (Text(Paused + "Player1/Nickname"), Text(Paused + "Player1/RaceTime"), Text(Paused + "Player2/Nickname")));
        Assert.Matches("^1:1[0-9]$", Text(Paused + "Time"));
        Start.Click("Canvas/PauseMenu/Screen/Footer/Back");
        Start.Until("Canvas/PauseMenu/Screen/Content/PauseMenu/Resume");
        Start.Click("Canvas/PauseMenu/Screen/Content/PauseMenu/Resume");
        FrameLoop.Run(10);
        Do("trigger Track/Split2 Formula");
        FrameLoop.Run(10);
        Do("trigger Track/FinishLine Formula");
        const string End = "Canvas/EndMultiplayer/EndScreen/Lobby/";
        // The local lap of about 30 s of frames beats the rival's 45 s, so Rider is Player1 on the
        // end screen.
        Start.Until(() => Start.Shown(End + "Player1") && Text(End + "Player1/Nickname") == "Rider", 10);
        var time = GameSettings.settings.ActualStats.RoundTime;
        Assert.Equal(("Rider", new TrackTime(time).ToString(), "Rival", "00:45.000"),
            (Text(End + "Player1/Nickname"), Text(End + "Player1/RaceTime"), Text(End + "Player2/Nickname"), Text(End + "Player2/RaceTime")));
        lock (state.Lock)
        {
            // The room's Times entry under key 1 belongs to the local player. Its ms must match
            // RoundTime within 1 ms, and it must carry two splits and a ghost.
            var mine = state.Rooms.Single().Times[1];
            Assert.InRange(mine.Ms, (long)(time * 1000) - 1, (long)(time * 1000) + 1);
            Assert.Equal(2, mine.Splits.Length);
            Assert.NotEmpty(mine.Ghost);
        }

        // Start runs the room track again, and the local player already leads at 1/2.
        Start.Click(End + "Start");
        Start.Until(() => RaceTests.Clock != null && RaceTests.Clock.IsTimeRunning());
        Assert.Equal("1/2", Text(Hud + "Opponents(Clone)/Position"));
        Do("drive 200");
        FrameLoop.Run(5);
        Do("trigger Track/Split1 Formula");
        // Split 1 comes after 5 s this time against about 10 s before, so the gap reads - 5.000 in
        // the WorldRecord colour.
        Assert.Equal("- 5.000", Text(Hud + "RaceTimes/GapTime/Value"));
        Assert.Equal(Formula.Colors.color.WorldRecord, Start.Find<UnityEngine.UI.Image>(Hud + "RaceTimes/GapTime").color);
        Assert.Empty(FrameLoop.Exceptions);
    }

    [Fact]
    public void ALostRoomTimeUploadIsReported()
    {
        var state = ToMenu();
        ToRoomRace(state, Rival(state));
        // Disposing the server and clearing the field makes the room-time upload fail. The
        // analytics line records that failure with -1 and fatal=False.
        server.Dispose();
        server = null;
        RaceTests.Lap(30);
        Start.Until(() => Debug.Lines.Contains("Analytics: exception Failed to upload room time -1 fatal=False"), 20);
    }

    [Fact]
    public void ARoomLeftMidRaceDoesNotEndALaterSingleplayerRace()
    {
        var state = ToMenu();
        // The room race lasts 30 s and is quit from pause. The later 40 s singleplayer lap
        // outlasts it, and must still end on the normal RACE TIME stats.
        ToRoomRace(state, Rival(state), 30);
        Start.Click(Hud + "Pause(Clone)");
        Start.Until("Canvas/PauseMenu/Screen/Content/PauseMenu/Quit");
        Start.Click("Canvas/PauseMenu/Screen/Content/PauseMenu/Quit");
        Start.Until("Menu/Content/MainMenu");
        SceneManager.LoadScene("track-1");
        Start.Until(() => GameObject.Find("RaceTimeManager")?.GetComponent<RaceTimeController>().IsTimeRunning() == true);
        RaceTests.Lap(40);
        Start.Until("Canvas/EndRace/Screen/Content/RaceStats/RaceTime", 20);
        Assert.Equal("RACE TIME", Text("Canvas/EndRace/Screen/Content/RaceStats/RaceTimeTitle"));
    }

    [Fact]
    public void WhenTheRoomEndsItsResultsAndRewardsShowInTheSplashAndTheLobbyAndReachThePlayer()
    {
        var state = ToMenu();
        var rival = Rival(state);
        var room = ToRoomRace(state, rival);
        // The rival posts 45 s and the local lap takes 30 s, so the local player wins.
        RoomTime(rival, room, 45000);
        uint coins = GameSettings.settings.Profile.Currency;
        RaceTests.Lap(30);
        const string Splash = "Canvas/EndMultiplayer/Splash(Clone)/";
        // Up to 70 s covers the rest of the 90 s room before results arrive.
        Start.Until(Splash + "Placement", 70);
        FrameLoop.Step();
        // First place gives +50 coins and +1 fuel, out of 2 world players and 1 national player.
        Assert.Equal(("1st", "+50", "+1", "of 2", "of 1"),
            (Text(Splash + "Placement"), Text(Splash + "CoinsAddition"), Text(Splash + "FuelAddition"), Text(Splash + "WorldPlayers"), Text(Splash + "NationalPlayers")));
        const string End = "Canvas/EndMultiplayer/EndScreen/Lobby/";
        Start.Until(End + "Player1/RacePoints", 10);
        // The winner gains 10 points and the rival loses 10.
        Assert.Equal(("Race ended", "+10", "10", "Rival", "-10"),
            (Text(End + "Title"), Text(End + "Player1/RacePoints/Value"), Text(End + "Player1/Points"), Text(End + "Player2/Nickname"), Text(End + "Player2/RacePoints/Value")));
        Assert.Equal(("1", "1", "+1"), (Text(Splash + "WorldRank"), Text(Splash + "NationalRank"), Text(Splash + "WorldRankChange")));
        // The +50 coins reach the profile, and fuel is back at 5 after the 1 spent and the 1 won.
        Assert.Equal((coins + 50, 5), (GameSettings.settings.Profile.Currency, FuelState.GetInstance().GetAmount()));
        Assert.Equal((10, 1u, 1u), (PlayerState.GetInstance().GetPoints(), PlayerState.GetInstance().GetMultiplayerRaces(), PlayerState.GetInstance().GetWins()));
        // The server agrees with the client: 10 points, 1 win and coins + 50.
        lock (state.Lock) Assert.Equal((10, 1u, coins + 50), (state.Player(1).Points, state.Player(1).Wins, state.Player(1).Coins));

        Start.Click(End + "Leave");
        Start.Until("Menu/Content/MainMenu");
        Assert.Equal("10", Text("Menu/Header/Points"));
        Assert.Empty(FrameLoop.Exceptions);
    }

    [Fact]
    public void TheStatsPanelShowsThePlayersMultiplayerRecord()
    {
        // The more callback seeds the server record, and the stats panel must show it back
        // unchanged.
        ToMenu(more: p => (p.Points, p.MaxPoints, p.Races, p.Wins, p.WinsInRow, p.MaxWinsInRow) = (120, 150, 7, 4, 2, 3));
        Start.Click("Menu/Content/MainMenu/Multiplayer");
        const string Stats = "Menu/Footer/MultiplayerButtons/Stats/";
        Start.Until(Stats + "Points");
        Assert.Equal(("120", "150", "7", "4", "2", "3"), (Text(Stats + "Points"), Text(Stats + "MaxPoints"), Text(Stats + "Races"), Text(Stats + "Wins"), Text(Stats + "WinStreak"), Text(Stats + "MaxWinStreak")));
    }

    [Fact]
    public void WithoutFuelOrWithoutTheServerNoRoomIsFoundAndAPopupTellsWhy()
    {
        var state = ToMenu();
        // With zero fuel no room is found, and the error popup appears instead of the lobby.
        lock (state.Lock) state.Players.Single().Fuel = 0;
        Start.Click("Menu/Content/MainMenu/Multiplayer");
        Start.Until("Menu/Footer/MultiplayerButtons/Race");
        Start.Click("Menu/Footer/MultiplayerButtons/Race");
        Start.Until("Menu/MultiplayerError/Message");
        Assert.Equal("Not enough fuel for a multiplayer race. Refuel in the shop.", Text("Menu/MultiplayerError/Message"));
        Assert.False(Start.Shown(Lobby + "Title"));
        Start.Until("Menu/Footer/MultiplayerButtons/Race");
        Start.Click("Menu/MultiplayerError/Close");

        // Without a server, FindRoom fails with a different message, and the failure is logged.
        server.Dispose();
        server = null;
        Start.Click("Menu/Footer/MultiplayerButtons/Race");
        Start.Until("Menu/MultiplayerError/Message");
        Assert.Equal("No multiplayer room could be found. Please try again.", Text("Menu/MultiplayerError/Message"));
        Assert.Contains(Debug.Lines, line => line.Contains("Failed to find a multiplayer room"));
    }

    [Fact]
    public void BackInTheLobbyDuringTheRaceTheTimeRunsAndTheRoomsFinishIsRetriedThenReportedAsFailed()
    {
        var state = ToMenu();
        var room = ToRoomRace(state, Rival(state), 40);
        Start.Click(Hud + "Pause(Clone)");
        Start.Until("Canvas/PauseMenu/Screen/Content/PauseMenu/Quit");
        Start.Click("Canvas/PauseMenu/Screen/Content/PauseMenu/Quit");
        Start.Until("Menu/Content/MainMenu");
        ToLobby();
        // After quitting mid-race and reopening the lobby, the time keeps running as 0:xx and
        // Start stays enabled.
        Start.Until(() => Text(Lobby + "Time").StartsWith("0:"));
        Assert.Equal("Race in progress", Text(Lobby + "Title"));
        Assert.True(Start.Find<UnityEngine.UI.Button>(Lobby + "Start").interactable);

        // Removing the local user from the server's room makes FinishRoom fail. It is called 3
        // times in all before the error popup appears, within 60 s.
        lock (state.Lock) state.Rooms.Single().Users.RemoveAll(u => u.Id == 1);
        Start.Until("Menu/MultiplayerError/Message", 60);
        Assert.Equal("The results of the room could not be loaded.", Text("Menu/MultiplayerError/Message"));
        Assert.Equal("Race ended", Text(Lobby + "Time"));
        lock (state.Lock) Assert.Equal(3, state.Calls.Count(c => c.Endpoint == "FinishRoom"));
        Assert.Contains(Debug.Lines, line => line.Contains("Failed to close multiplayer room"));
    }

    [Fact]
    public void ARoomNobodyFinishedIsADrawAndCostsPoints()
    {
        var state = ToMenu();
        // Points are seeded to 50 on both server and client, so the draw's -10 leaves 40 on each
        // side.
        lock (state.Lock) state.Players.Single().Points = 50;
        PlayerState.GetInstance().SetPoints(50);
        // In a 20 s room with no lap driven, nobody finishes.
        ToRoomRace(state, Rival(state), 20);
        const string Splash = "Canvas/EndMultiplayer/Splash(Clone)/";
        Start.Until(Splash + "Placement", 40);
        FrameLoop.Step();
        // A draw gives no placement, no coins and no fuel.
        Assert.Equal(("---", "0", "0"), (Text(Splash + "Placement"), Text(Splash + "CoinsAddition"), Text(Splash + "FuelAddition")));
        const string End = "Canvas/EndMultiplayer/EndScreen/Lobby/";
        Start.Until(End + "Player2/RacePoints", 10);
        Assert.Equal(("--:--.---", "-10", "40", "-10"), (Text(End + "Player1/RaceTime"), Text(End + "Player1/RacePoints/Value"), Text(End + "Player1/Points"), Text(End + "Player2/RacePoints/Value")));
        Assert.Equal((40, 0u), (PlayerState.GetInstance().GetPoints(), PlayerState.GetInstance().GetWins()));
        lock (state.Lock) Assert.Equal(40, state.Player(1).Points);
    }

    [Fact]
    public void ARoomWhoseRaceHasEndedIsFinishedNotRestarted()
    {
        ToMenu();
        var room = NordaVel.Engine.Singleton<MultiplayerGameState>.GetInstance();
        bool inProgress = false;
        room.OnRaceInProgress += () => inProgress = true;
        // With these times the room reports itself both started and finished, and OnRaceInProgress
        // is not raised.
        room.SetTimes(-100, -10, 0, 0);
        Assert.Equal((true, true, false), (room.IsStarted(), room.IsFinished(), inProgress));
    }
}
