// The race: tracks and their purchase, track detail and loading, the race scene, the finish — as the host builds them.
using System;
using System.Linq;
using NordaVel;
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Start;

/// <summary>
/// These tests run the track-1 scene through Do's command strings (drive, trigger, collide, hold)
/// and advance time with FrameLoop.
/// </summary>
public class RaceTests : GameTest
{
    const string Hud = "Canvas/RaceInterface/";
    const string Stats = "Canvas/EndRace/Screen/Content/RaceStats/";

    /// <summary>
    /// Found afresh on each read, so it follows whichever race scene is loaded.
    /// </summary>
    internal static RaceTimeController Clock => GameObject.Find("RaceTimeManager").GetComponent<RaceTimeController>();
    static Drivetrain Car => GameObject.Find("Formula").GetComponent<Drivetrain>();

    /// <summary>
    /// Starts the server and the menu with the given nickname, and returns the server state for
    /// locked checks later.
    /// </summary>
    GameServer.GameState ToMenu(string nickname = "Rider")
    {
        var state = StartServer();
        Start.ToMainMenu(nickname);
        return state;
    }

    /// <summary>
    /// From the main menu, opens the first difficulty tile and waits for the track tiles.
    /// </summary>
    internal static void ToTracks()
    {
        Start.Click("Menu/Content/MainMenu/Race");
        Start.Until("Menu/Content/Race/Tiles/Tile(Clone)");
        Start.Click("Menu/Content/Race/Tiles/Tile(Clone)");
        Start.Until("Menu/Content/Tracks/Tiles/TrackTile(Clone)");
    }

    /// <summary>Loads track-1 (first lap tutorial done unless <paramref name="firstRace"/>) and runs to the lights going out.</summary>
    void ToRace(bool firstRace = false, bool go = true)
    {
        // A server started earlier in the test is kept; otherwise one is started here.
        if (server == null) ToMenu();
        // Without this flag the first-lap tutorial stops the race.
        if (!firstRace) GameSettings.settings.Profile.Tutorial.FirstLapCompleted();
        SceneManager.LoadScene("track-1");
        Start.Until(Hud + "Pause(Clone)");
        // With go false it returns while the start lights are still counting down.
        if (go) Start.Until(() => Clock.IsTimeRunning());
    }

    /// <summary>Drives a clean lap: both splits, then the finish after <paramref name="seconds"/>.</summary>
    internal static void Lap(float seconds)
    {
        // The frame runs between the triggers set the lap time. Lap(30) crosses Split1 after about
        // 10 s, Split2 after about 20 s and the line after about 30 s.
        Do("drive 200");
        FrameLoop.Run(seconds / 3);
        Do("trigger Track/Split1 Formula");
        FrameLoop.Run(seconds / 3);
        Do("trigger Track/Split2 Formula");
        FrameLoop.Run(seconds / 3);
        Do("trigger Track/FinishLine Formula");
    }

    [Fact]
    public void TracksOfADifficultyAreOwnedOrBuyableAndBuyingPaysThroughTheServer()
    {
        var state = ToMenu();
        ToTracks();
        Assert.Equal("Harbour", Text("Menu/Content/Tracks/Tiles/TrackTile(Clone)/Name"));
        // The second track is locked, with 500 as its requirement.
        Assert.Equal("500", Text("Menu/Content/Tracks/Tiles/LockedTile(Clone)/Requirement"));
        uint coins;
        lock (state.Lock) coins = state.Players.Single().Coins;

        Start.Click("Menu/Content/Tracks/Tiles/LockedTile(Clone)");
        Assert.Equal("Buy this track?", Text("Menu/Popups/Confirm/Question"));
        Start.Click("Menu/Popups/Confirm/Yes");
        Start.Until(() => !Start.Shown("Menu/Content/Tracks/Tiles/LockedTile(Clone)"));

        // Two track tiles remain, and the server has taken 500 coins and lists track 2. The
        // profile mirrors both.
        Assert.Equal(2, TextScreen.Find("Menu/Content/Tracks/Tiles").transform.childCount);
        lock (state.Lock) Assert.Equal((coins - 500, true), (state.Players.Single().Coins, state.Players.Single().Tracks.Contains(2)));
        Assert.Equal(coins - 500, GameSettings.settings.Profile.Currency);
        Assert.Contains(2, GameSettings.settings.Profile.UnlockedTracks);
    }

    [Fact]
    public void LackingCoinsLeadsToTheShopWithTheShortfallAndOfflineBuyingIsLocal()
    {
        var state = StartServer();
        // 300 start coins and daily bonuses of 0 keep the player below the 500 price.
        state.StartCoins = 300;
        state.DailyBonusConfig = new uint[] { 0, 0, 0, 0, 0 };
        Start.ToMainMenu();
        ToTracks();

        Start.Click("Menu/Content/Tracks/Tiles/LockedTile(Clone)");
        Assert.Equal("You need more coins for this track. Visit the shop?", Text("Menu/Popups/Confirm/Question"));

        // Not signed in (the session is gone): the track is bought on this device only.
        UnityEngine.Object.DestroyImmediate(Singleton<Api>.GetInstance().gameObject);
        SceneManager.LoadScene("mainMenu");
        Start.Until("Menu/Content/MainMenu");
        // Adding 200 local coins makes exactly 500. Buying offline leaves 0, no server track and
        // no Unlocking screen.
        TextScreen.Find("MenuServices").GetComponent<PlayerBehaviour>().AddCurrency(200);
        ToTracks();
        Start.Click("Menu/Content/Tracks/Tiles/LockedTile(Clone)");
        Start.Click("Menu/Popups/Confirm/Yes");
        Start.Until(() => !Start.Shown("Menu/Content/Tracks/Tiles/LockedTile(Clone)"));
        Assert.Equal(0u, GameSettings.settings.Profile.Currency);
        Assert.False(Start.Shown("Menu/Content/Tracks/Unlocking"));
        lock (state.Lock) Assert.DoesNotContain(2, state.Players.Single().Tracks);
    }

    [Fact]
    public void TrackDetailShowsRecordsAndStartingLoadsTheTrackWithItsGhostsFromTheServer()
    {
        var state = ToMenu();
        lock (state.Lock)
        {
            var rival = state.NewPlayer("rival", null, "Rival", 2, new[] { 1 });
            // The rival's 55 s time carries Ghost(40), which is a start position plus 40 samples.
            // The world-best ghost downloaded at the start therefore has length 40.
            state.Times.Add(new GameServer.RaceTime { PlayerId = rival.Id, TrackId = 1, Ms = 55000, Ghost = Ghost(40) });
        }
        var stats = GameSettings.settings.getTrackStatistic("track-1");
        // The world record is set locally to 55 s and shows as 00:55.000. The next trophy reads
        // 01:30.000.
        stats.WorldRecord = 55f;
        GameSettings.settings.save(stats);
        ToTracks();
        Start.Click("Menu/Content/Tracks/Tiles/TrackTile(Clone)");
        Start.Until("Menu/Content/Track/Start");
        Assert.Equal(("Harbour", "00:55.000", "01:30.000"), (Text("Menu/Content/Track/Name"), Text("Menu/Content/Track/WorldRecord"), Text("Menu/Content/Track/NextTrophy")));

        Start.Click("Menu/Content/Track/Ghosts");
        // The world-record ghost is checked. After NextTrophy is clicked and the popup closed,
        // that setting reads false.
        Assert.True(Start.Shown("Menu/Popups/Ghosts/WorldRecord/Check"));
        Start.Click("Menu/Popups/Ghosts/NextTrophy");
        Start.Click("Menu/Popups/Ghosts/Close");
        Assert.False(GameSettings.settings.Gameplay.GetGhostSetting().NextTrophy());

        Start.Click("Menu/Content/Track/Start");
        FrameLoop.Step();
        // One frame after Start, the loading screen shows a hint and a percentage ending in " %".
        Assert.True(Start.Shown("Menu/LoadingScreen/Hint"));
        Assert.EndsWith(" %", Text("Menu/LoadingScreen/Percent"));
        Start.Until(Hud + "Pause(Clone)");
        Assert.Equal(40, GameSettings.settings.getTrackGhost("track-1", ShadowType.WorldBest).GetLength());
        Assert.NotNull(GameObject.Find("worldBest"));
    }

    /// <summary>
    /// Builds a ghost string as a recorded lap would. Sample 0 is the start position, and samples 1
    /// to samples are 0.5 s and 10 units apart along z, so Ghost(20) covers 10 s. The temporary
    /// collector object is destroyed once the encoding is taken.
    /// </summary>
    internal static string Ghost(int samples)
    {
        var collector = new GameObject("Recorder").AddComponent<CarDataCollector>();
        for (int i = 0; i <= samples; i++)
        {
            var data = new CarData { raceTime = i * 0.5f };
            data.SetPosition(new Vector3(0, 0, i * 10));
            data.SetRotation(new Quaternion(0, 0, 0, 1));
            if (i == 0) collector.Collection.StartPosition = data; else collector.Collection.AddData(data);
        }
        var ghost = collector.EncodeCollection(new Tracking.LogAnalytics());
        UnityEngine.Object.DestroyImmediate(collector.gameObject);
        return ghost;
    }

    [Fact]
    public void LightsGoOutAfterTheCountdownAndTheClockTakesReactionSplitsAndPenalties()
    {
        ToRace(go: false);
        // Before the countdown only the first bulb is lit. The fifth appears later, and the first
        // goes out when the clock starts.
        Assert.Equal("(o)", Text("Track/StartLights/StartLight1/Bulb"));
        Assert.False(Start.Shown("Track/StartLights/StartLight5/Bulb"));
        Start.Until(() => Start.Shown("Track/StartLights/StartLight5/Bulb"));
        Start.Until(() => Clock.IsTimeRunning());
        Assert.False(Start.Shown("Track/StartLights/StartLight1/Bulb"));

        // Waiting 0.5 s before driving gives a start reaction between 0.5 and 0.6 s.
        FrameLoop.Run(0.5f);
        Do("drive 150");
        FrameLoop.Run(2);
        Do("trigger Track/Split1 Formula");
        // At the first split the gap equals the race time so far, and it is stored as gap time 1.
        Assert.Equal(TrackTime.createFromTimeSpan(TimeSpan.FromSeconds(RaceTimeController.actualTime)).ToString(), Text(Hud + "RaceTimes/GapTime/Value"));
        Assert.InRange(GameSettings.settings.ActualStats.StartReaction, 0.5f, 0.6f);
        Assert.Equal(RaceTimeController.actualTime, GameSettings.settings.ActualStats.GetGapTime(1), 3);

        // Three barrier hits, 0.5 s and then 0.6 s apart, add up to a 2 s penalty. The race time
        // and its penalty mark both show it.
        Do("collide Formula Track/Barrier");
        FrameLoop.Run(0.5f);
        Do("collide Formula Track/Barrier");
        FrameLoop.Run(0.6f);
        Do("collide Formula Track/Barrier");
        Assert.Equal(2f, RaceTimeController.penalties);
        Assert.Equal(new TrackTime(RaceTimeController.actualTime + 2).ToString(), Text(Hud + "RaceTimes/RaceTime/Value"));
        Assert.True(Start.Shown(Hud + "RaceTimes/RaceTime/Penalty"));

        // Entering the penalty zone shows a warning, which clears within 5.1 s.
        Do("trigger Track/PenaltyZone Formula");
        Assert.True(Start.Shown(Hud + "PenaltyZoneWarning(Clone)"));
        FrameLoop.Run(5.1f);
        Assert.False(Start.Shown(Hud + "PenaltyZoneWarning(Clone)"));
    }

    [Fact]
    public void AFalseStartWarnsThenExplainsTheFirstTimeAndRestartsTheRaceLater()
    {
        ToRace(go: false);
        // Driving before the lights go out is a false start.
        Do("drive 20");
        FrameLoop.Step();
        Assert.Equal("FALSE START", Text(Hud + "FalseStartWarning(Clone)/Text"));
        Start.Until("Canvas/FalseStartTutorial/Go", 2);
        // The first false start stops time for the explanation and marks it as explained.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Session.GetInstance().GetFalseStartExplained());
        int loads = 0;
        // Counting scene loads shows that Go reloads the race exactly once.
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        Start.Click("Canvas/FalseStartTutorial/Go");
        Start.Until(() => loads == 1 && Clock.IsTimeRunning());
        Assert.Equal(1f, Time.timeScale);

        // Once a valid race follows the explanation, a false start restarts the race instead.
        Lap(6);
        // A valid lap after the explanation sets the FalseStart tutorial flag. A second false
        // start then reloads within 5 s without the explanation.
        Start.Until(() => GameSettings.settings.Profile.Tutorial.FalseStart());
        ToRace(go: false);
        loads = 0;
        Do("drive 20");
        Start.Until(() => loads == 1, 5);
        Assert.False(Start.Shown("Canvas/FalseStartTutorial"));
    }

    [Fact]
    public void DashboardShowsSpeedInTheChosenUnitTachoGearAndKersAndTheControlsFollowTheOptions()
    {
        ToMenu();
        // Speed unit 1 shows mph, and Touch enables the full touch controller instead of the tilt
        // one.
        GameSettings.settings.Options.UpdateSpeedUnit(1);
        GameSettings.settings.Options.UpdateControlsScheme(ControlsScheme.Touch);
        ToRace();
        Do("drive 160 18000");
        FrameLoop.Step();
        FrameLoop.Step();
        // The dashboard reads 99 mph in gear 4 with the shift sprite.
        Assert.Equal(("99", "mph", "4"), (Text(Hud + "Dashboard(Clone)/Speed"), Text(Hud + "Dashboard(Clone)/Unit"), Text(Hud + "Dashboard(Clone)/Gear")));
        var dashboard = TextScreen.Find(Hud + "Dashboard(Clone)").GetComponent<UnityEngine.UI.Image>();
        Assert.Equal("shift", dashboard.sprite.name);

        // Holding KERS raises maxPower from 600 to 680 and changes the sprite. About 4 s later,
        // after the 1 s and 3.1 s runs, the power is back at 600.
        Do("hold " + Hud + "Dashboard(Clone)/Kers/Button");
        FrameLoop.Run(1);
        Assert.Equal(680f, Car.maxPower);
        Assert.Equal("shift+kers", dashboard.sprite.name);
        FrameLoop.Run(3.1f);
        Assert.Equal(600f, Car.maxPower);

        var touch = GameObject.Find("Formula").GetComponent<FullUICarController>();
        Assert.True(touch.enabled && !GameObject.Find("Formula").GetComponent<UICarController>().enabled);
        Do("hold " + Hud + "TouchControls(Clone)/Throttle");
        Do("hold " + Hud + "TouchControls(Clone)/Left");
        FrameLoop.Step();
        // Throttle gives an input of 1, and Left gives a steer of -1.
        Assert.Equal((1f, -1f), (touch.throttleInput, touch.steerInput));
    }

    [Fact]
    public void TiltControlsSteerFromTheDeviceWithTheSensitivityOfTheOptions()
    {
        ToRace();
        var tilt = GameObject.Find("Formula").GetComponent<UICarController>();
        Assert.True(tilt.enabled);
        Input.SetAxis("Horizontal", 0.2f);
        Do("hold " + Hud + "TiltControls(Clone)/Brake");
        FrameLoop.Step();
        // Tilt steer is the device axis times the sensitivity curve, 0.2 × compute(sensitivity).
        // The brake button gives 1.
        Assert.Equal((0.2f * SteeringSensitivity.compute(GameSettings.settings.Options.sensitivity), 1f), (tilt.steerInput, tilt.brakeInput));
    }

    [Fact]
    public void TheFirstRaceStopsForTheTutorialUntilOkRace()
    {
        ToRace(firstRace: true, go: false);
        // The first race's tutorial stops time. Two Next presses reach the last page, whose button
        // reads ok, race!, and the third press resumes time and records FirstLap.
        Start.Until(() => Time.timeScale == 0, 2);
        Start.Click("RaceTutorial(Clone)/Next");
        Start.Click("RaceTutorial(Clone)/Next");
        Assert.Equal("ok, race!", Text("RaceTutorial(Clone)/Next/Text"));
        Start.Click("RaceTutorial(Clone)/Next");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameSettings.settings.Profile.Tutorial.FirstLap());
        Start.Until(() => Clock.IsTimeRunning());
    }

    [Fact]
    public void ThePauseMenuResumesShowsOptionsAndTheLeaderboardRestartsAndQuitsToTheMenu()
    {
        ToRace();
        Start.Click(Hud + "Pause(Clone)");
        const string Pause = "Canvas/PauseMenu/Screen/";
        Start.Until(Pause + "Content/PauseMenu/Resume");
        // Pausing sets timeScale to 0.
        Assert.Equal(0f, Time.timeScale);
        Start.Click(Pause + "Content/PauseMenu/Options");
        Start.Until(Pause + "Content/Options/Settings/SpeedUnit/Select/Next");
        FrameLoop.Step();
        // A speed unit changed from the pause menu is saved on Accept.
        Start.Click(Pause + "Content/Options/Settings/SpeedUnit/Select/Next");
        Start.Click(Pause + "Footer/Accept");
        Start.Until(Pause + "Content/PauseMenu/Leaderboard");
        Assert.Equal(1, GameSettings.settings.Options.speedUnit);
        Start.Click(Pause + "Content/PauseMenu/Leaderboard");
        Start.Until(() => Text(Pause + "Content/Leaderboard/Title") == "Harbour");
        Start.Click(Pause + "Footer/Back");
        Start.Until(Pause + "Content/PauseMenu/Resume");
        Start.Click(Pause + "Content/PauseMenu/Resume");
        Start.Until(Hud + "Pause(Clone)");
        Assert.Equal(1f, Time.timeScale);

        // Restart resets the clock, so actualTime falls below the value read before.
        var before = RaceTimeController.actualTime;
        Start.Click(Hud + "Pause(Clone)");
        Start.Until(Pause + "Content/PauseMenu/Restart");
        Start.Click(Pause + "Content/PauseMenu/Restart");
        Start.Until(() => RaceTimeController.actualTime < before);
        Start.Click(Hud + "Pause(Clone)");
        Start.Until(Pause + "Content/PauseMenu/Quit");
        Start.Click(Pause + "Content/PauseMenu/Quit");
        Start.Until("Menu/Content/MainMenu");
        Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheGhostCarReplaysTheSavedPlayerBest()
    {
        ToRace();
        // A 9 s lap is saved as a player best of about 9 s.
        Lap(9);
        Start.Until(() => GameSettings.settings.getTrackGhost("track-1", ShadowType.PlayerBest).GetLength() > 0);
        var saved = GameSettings.settings.getTrackGhost("track-1", ShadowType.PlayerBest);
        Assert.Equal(9f, saved.GetRaceTime().seconds, 0);

        ToRace();
        var ghost = GameObject.Find("playerBest");
        FrameLoop.Run(3);
        // On the next race the playerBest ghost replays, and after 3 s it is between z 150 and
        // 185.
        Assert.InRange(ghost.transform.position.z, 150f, 185f);
        Do("drive 100");
        Do("trigger Track/FinishLine Formula");
        FrameLoop.Step();
        // Finishing removes the ghost object. Unity's overloaded == reports a destroyed object as
        // null.
        Assert.True(ghost == null);
    }

    [Fact]
    public void FinishingUploadsTimeGhostAndSaveFileThenShowsTrophiesAndStatsAndReturnsToTheMenu()
    {
        var state = ToMenu();
        // A rival with 10 trophies on the server ranks above this player in trophies.
        lock (state.Lock) state.NewPlayer("device-2", null, "Rival", 2, new[] { 1 }).Earned[0] = 10;
        ToRace();
        Lap(62);
        Start.Until(() => Start.Shown("Canvas/EndRace/Splash(Clone)/Trophy") && Text("Canvas/EndRace/Splash(Clone)/Trophy") != "", 20);
        // The 62 s lap earns a bronze trophy and 350 coins.
        Assert.Equal("BRONZE\nTROPHY", Text("Canvas/EndRace/Splash(Clone)/Trophy"));
        Assert.Equal("+350", Text("Canvas/EndRace/Splash(Clone)/CoinsAddition"));
        Assert.Equal(("-1", "+0"), (Text("Canvas/EndRace/Splash(Clone)/WorldRankChange"), Text("Canvas/EndRace/Splash(Clone)/NationalRankChange")));
        Start.Until(Stats + "RaceTime", 20);
        Assert.Equal(("RACE TIME", "200 km/h", "+ 0 sec", "01:00.000"), (Text(Stats + "RaceTimeTitle"), Text(Stats + "TopSpeed"), Text(Stats + "Penalty"), Text(Stats + "NextGoal")));

        var stats = GameSettings.settings.getTrackStatistic("track-1");
        // The track statistics are saved with world rank 1 on the track, two gap times and a
        // player-best ghost. The trophy world rank is 2, behind the rival.
        Assert.Equal(stats.RoundTime, GameSettings.settings.ActualStats.RoundTime, 2);
        Assert.Equal(1u, stats.WorldRank);
        Assert.Equal(2, stats.GetGapTimes().Length);
        Assert.True(GameSettings.settings.getTrackGhost("track-1", ShadowType.PlayerBest).GetLength() > 0);
        Assert.Equal(2u, GameSettings.settings.getTrophiesPositions().worldRank);
        lock (state.Lock)
        {
            var time = state.Times.Single();
            // The server time matches RoundTime, carries two splits and a ghost, and the player's
            // profile and trophy total of 3 are stored.
            Assert.Equal(stats.RoundTime, time.Ms / 1000f, 2);
            Assert.Equal(2, time.Splits.Length);
            Assert.NotEmpty(time.Ghost);
            Assert.NotEmpty(state.Player(1).Profile);
            Assert.Equal(3u, state.Player(1).TrophyTotal);
        }
        // The first-race benchmark analytics line reports the Low preset, 30 and finished=True.
        Assert.Contains("Analytics: firstRaceBenchmark Low 30 finished=True", Debug.Lines);

        Start.Click("Canvas/EndRace/Screen/Footer/Restart");
        // Restart waits until the best time shows the saved round time. The slower 70 s lap then
        // adds no server time, so Times stays single.
        Start.Until(() => Clock != null && Clock.IsTimeRunning() && Text(Hud + "RaceTimes/BestTime/Value") == new TrackTime(stats.RoundTime).ToString());
        Lap(70);
        Start.Until(Stats + "RaceTime", 20);
        lock (state.Lock) Assert.Single(state.Times);
        Start.Click("Canvas/EndRace/Screen/Footer/Menu");
        Start.Until("Menu/Content/MainMenu");
        // Back on the menu, the header shows the 3 trophies.
        Assert.Equal("3", Text("Menu/Header/Trophies"));
    }

    [Fact]
    public void AnInvalidTimeIsShownButNeitherRewardedNorUploaded()
    {
        var state = ToMenu();
        ToRace();
        // Entering the penalty zone before the lap makes the time invalid. It is shown, but there
        // is no splash, no upload and no saved round time.
        Do("trigger Track/PenaltyZone Formula");
        Lap(62);
        Start.Until(Stats + "RaceTime", 20);
        Assert.Equal("INVALID TIME", Text(Stats + "RaceTimeTitle"));
        Assert.False(Start.Shown("Canvas/EndRace/Splash(Clone)"));
        lock (state.Lock) Assert.Empty(state.Times);
        Assert.Equal(0f, GameSettings.settings.getTrackStatistic("track-1").RoundTime);
    }

    [Fact]
    public void ASlowTimeIsUploadedWithoutItsGhostAndALostUploadIsOfferedAgainOrGivenUp()
    {
        var state = ToMenu();
        ToRace();
        // A 200 s time is uploaded with an empty ghost string.
        Lap(200);
        Start.Until(Stats + "RaceTime", 20);
        lock (state.Lock) Assert.Equal("", state.Times.Single().Ghost);

        ToRace();
        // With the server gone the upload fails and the player is asked to retry. Answering No
        // goes on to the stats.
        server.Dispose();
        server = null;
        Lap(150);
        Start.Until("Canvas/Popups/Confirm/Question", 20);
        Assert.Equal("Lost connection to the server. Try uploading your time again.", Text("Canvas/Popups/Confirm/Question"));
        Start.Click("Canvas/Popups/Confirm/No");
        Start.Until(Stats + "RaceTime", 20);
    }

    [Fact]
    public void WithoutASignedInSessionThePlayerIsAGuestAndTheTimeGoesToTheOfflineLeaderboard()
    {
        var state = ToMenu();
        // Destroying the Api singleton leaves no signed-in session.
        UnityEngine.Object.DestroyImmediate(Singleton<Api>.GetInstance().gameObject);
        ToRace();
        Lap(85);
        Start.Until(Stats + "RaceTime", 20);
        // The time goes to the offline leaderboard, logged with the track name and 85, and nothing
        // reaches the server.
        Assert.Contains(Debug.Lines, line => line.Contains("Track: Harbour 85"));
        lock (state.Lock) Assert.Empty(state.Times);
        var player = GameObject.Find("Player").GetComponent<PlayerBehaviour>();
        Assert.True(player.isOffline);
        // The player stays offline after Reset.
        player.Reset();
        Assert.True(player.isOffline);
    }
}
