// The main menu: navigation and adverts, header and profile, options, start-up popups, rate-our-game and progress events.
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using NordaVel;
using NordaVel.Adverts;
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Most tests here start a fresh game server with StartServer and then drive the main menu by
/// object paths through Start, FrameLoop and TextScreen. Assertions read the visible text of UI
/// objects. The last test instead exercises the tile layout on its own.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Clicks the main-menu tile named by screen and steps one frame so the menu can switch. It
    /// then requires the matching content screen to be shown and the main menu to be hidden.
    /// Callers must already be on the main menu, or the click path does not exist.
    /// </summary>
    static void Open(string screen)
    {
        Start.Click("Menu/Content/MainMenu/" + screen);
        FrameLoop.Step();
        Assert.True(Start.Shown("Menu/Content/" + screen));
        Assert.False(Start.Shown("Menu/Content/MainMenu"));
    }

    /// <summary>
    /// Presses the footer back button and, one frame later, requires the main menu to be shown
    /// again. It does not check that the previous screen was hidden.
    /// </summary>
    static void Back()
    {
        Start.Click("Menu/Footer/Back");
        FrameLoop.Step();
        Assert.True(Start.Shown("Menu/Content/MainMenu"));
    }

    [Fact]
    public void ScreensOpenAndCloseWithAnAdvertBetweenUnlessSkippedAndEscapeOnTheMenuAsksToQuit()
    {
        StartServer();
        Start.ToMainMenu();
        // Each screen opens and returns, and only Race keeps the header visible. Profile, Options
        // and Credits hide it, which the equality against screen == "Race" checks on each pass.
        foreach (var screen in new[] { "Race", "Profile", "Options", "Credits" })
        {
            Open(screen);
            Assert.Equal(screen == "Race", Start.Shown("Menu/Header"));
            Back();
        }
        Open("Race");
        // The first difficulty tile is named Amateur, and the first locked tile shows 4 as its
        // requirement text.
        Assert.Equal(("Amateur", "4"), (Start.Text("Menu/Content/Race/Tiles/Tile(Clone)/Name"), Start.Text("Menu/Content/Race/Tiles/LockedTile(Clone)/Requirement")));
        // Escape on a sub-screen goes back to the main menu rather than asking to quit.
        TextScreen.Execute("key Escape");
        FrameLoop.Step();
        Assert.True(Start.Shown("Menu/Content/MainMenu"));

        // Interstitials wait until the first lap is done and one has loaded (30 s).
        int shown = InterstitialAd.ShownCount;
        // Both conditions from the comment above are set here, the first-lap tutorial flag and the
        // AdManager's wait. Running 31 s then gives one second of margin over the 30 s load.
        GameSettings.settings.Profile.Tutorial.FirstLapCompleted();
        Singleton<AdManager>.GetInstance().StartWaiting();
        FrameLoop.Run(31);
        Open("Credits");
        // Opening Credits counts exactly one interstitial.
        Assert.Equal(shown + 1, InterstitialAd.ShownCount);
        Back();
        // Another 31 s lets the next interstitial load before the SkipAdvert case.
        FrameLoop.Run(31);
        // With the menu animator's SkipAdvert flag set, opening Profile shows no advert. The count
        // rises only when Back is pressed, so the advert appears on the way back instead.
        Start.Find<Animator>("Menu").SetBool("SkipAdvert", true);
        Open("Profile");
        Assert.Equal(shown + 1, InterstitialAd.ShownCount);
        Back();
        Assert.Equal(shown + 2, InterstitialAd.ShownCount);

        // Escape on the main menu itself opens the quit confirmation instead of navigating.
        TextScreen.Execute("key Escape");
        Assert.Equal("Do you want to quit the game?", Start.Text("Menu/Popups/Confirm/Question"));
        // Answering No must leave the menu usable. Options still opens and is still shown a second
        // later.
        Start.Click("Menu/Popups/Confirm/No");
        Open("Options");
        FrameLoop.Run(1);
        Assert.True(Start.Shown("Menu/Content/Options"));
        Back();
        TextScreen.Execute("key Escape");
        // Yes quits, and the host counts exactly one quit call.
        Start.Click("Menu/Popups/Confirm/Yes");
        Assert.Equal(1, Application.QuitCount);
    }

    [Fact]
    public void HeaderAndProfileShowThePlayerAndAResetClearsTheTrackStatisticsAndGhosts()
    {
        var state = StartServer();
        Start.ToMainMenu();
        // A new device account shows the default nickname, 0 trophies, 5 fuel and 0 points. Coins
        // read 1 100, with a non-breaking space as the thousands separator.
        Assert.Equal(("Rider", "0", "1\u00A0100", "5", "0"), (Start.Text("Menu/Header/Nickname"), Start.Text("Menu/Header/Trophies"),
            Start.Text("Menu/Header/Coins"), Start.Text("Menu/Header/Fuel"), Start.Text("Menu/Header/Points")));
        // The flag sprite follows the account's country, GB for this account.
        Assert.Equal("flag-GB", Start.Find<Image>("Menu/Header/Flag").sprite.name);

        // Server-side player data is edited under state.Lock. The client only sees it after the
        // restart below.
        lock (state.Lock)
        {
            state.Players[0].Points = 120;
            state.Players[0].MaxPoints = 150;
            // Header trophies are the sum of the Earned entries, so 2 + 1 reads as 3 after the
            // restart.
            state.Players[0].Earned[0] = 2;
            state.Players[0].Earned[2] = 1;
        }
        // Ranks are saved locally rather than on the server. The profile's rank fields read this
        // saved value after the restart.
        GameSettings.settings.save(new TrophiesPositions { worldRank = 1500, nationalRank = 2 });
        // Restarting on the same dataPath and signing in again with the device account reloads
        // both the server data and the saved files.
        Start.Restart(dataPath);
        Start.DeviceAccount();
        Assert.Equal(("3", "120"), (Start.Text("Menu/Header/Trophies"), Start.Text("Menu/Header/Points")));
        Open("Profile");
        // World rank 1500 is formatted as 1 500 with a non-breaking space. National rank 2, points
        // 120 and max points 150 come from the seeded data.
        Assert.Equal(("Rider", "United Kingdom", "2", "1\u00A0500", "120", "150"), (Start.Text("Menu/Content/Profile/Nickname"),
            Start.Text("Menu/Content/Profile/Nationality"), Start.Text("Menu/Content/Profile/NationalRank"), Start.Text("Menu/Content/Profile/WorldRank"),
            Start.Text("Menu/Content/Profile/Points"), Start.Text("Menu/Content/Profile/MaxPoints")));
        // The reset button is hidden, so the test calls Reset on the ProfileBehaviour directly.
        Assert.False(Start.Shown("Menu/Content/Profile/Reset"));

        // Saving a player-best ghost for track-2 writes a file named by the ghost's object id. It
        // sits in the device folder next to playerStats-track-1.dat, which must already exist from
        // start-up.
        var ghost = GameSettings.settings.getTrackGhost("track-2", ShadowType.PlayerBest);
        GameSettings.settings.save(ghost);
        var folder = Path.Combine(dataPath, "device-1");
        Assert.True(File.Exists(Path.Combine(folder, "playerStats-track-1.dat")));
        Assert.True(File.Exists(Path.Combine(folder, ghost.GetObjectId() + ".dat")));
        // The reset takes effect once the profile is left and one more frame runs. After that,
        // every playerStats file and the ghost file are gone, currency is 0 and the header shows 0
        // coins.
        Start.Find<ProfileBehaviour>("Menu/Content/Profile").Reset();
        Back();
        FrameLoop.Step();
        Assert.Empty(Directory.GetFiles(folder, "playerStats-*"));
        Assert.False(File.Exists(Path.Combine(folder, ghost.GetObjectId() + ".dat")));
        Assert.Equal(0u, GameSettings.settings.Profile.Currency);
        Assert.Equal("0", Start.Text("Menu/Header/Coins"));
    }

    [Fact]
    public void OptionsChangeApplySaveAndComeBackOnTheNextStart()
    {
        StartServer();
        Start.ToMainMenu();
        Open("Options");
        // Each click moves one option by a single step. Next is used for speed unit, controls,
        // sensitivity and antialiasing, and Prev for camera tilt.
        foreach (var option in new[] { "SpeedUnit/Select/Next", "Controls/Select/Next", "CameraTilt/Select/Prev", "Sensitivity/Select/Next", "Antialiasing/Select/Next" })
        {
            Start.Click("Menu/Content/Options/Settings/" + option);
        }
        // The slide command returns an empty string when it succeeds.
        Assert.Equal("", TextScreen.Execute("slide Menu/Content/Options/Settings/Sound/Volume 0.3"));
        // Before Accept the stored camera tilt is still 1, so the Prev click has only changed what
        // the screen shows.
        Assert.Equal(1, GameSettings.settings.Options.cameraTilt);
        // Accept applies and saves the changes: speed unit 1, Touch controls, tilt 0, sensitivity
        // 0.6, antialiasing 2 and volume 0.3. Antialiasing and volume are also pushed into
        // QualitySettings and AudioListener.
        Start.Click("Menu/Footer/Accept");
        FrameLoop.Step();
        Assert.True(Start.Shown("Menu/Content/MainMenu"));
        var options = GameSettings.settings.Options;
        Assert.Equal((1, ControlsScheme.Touch, 0, 0.6f, 2, 0.3f), (options.speedUnit, options.controlsScheme, options.cameraTilt, options.sensitivity, options.antialiasing, options.volume));
        Assert.Equal((2, 0.3f), (QualitySettings.antiAliasing, AudioListener.volume));

        // Leaving without Accept keeps the saved options.
        Open("Options");
        // The Prev click on speed unit is discarded by Back, so speedUnit stays 1.
        Start.Click("Menu/Content/Options/Settings/SpeedUnit/Select/Prev");
        Back();
        Assert.Equal(1, GameSettings.settings.Options.speedUnit);

        // After a restart the saved values come back. Volume is applied at start-up before Options
        // opens, and the selectors read mph, Touch, Off, 0.6 and Low.
        Start.Restart(dataPath);
        Start.DeviceAccount();
        Assert.Equal(0.3f, AudioListener.volume);
        Open("Options");
        Assert.Contains("[slider] Menu/Content/Options/Settings/Sound/Volume: 0.3", TextScreen.Execute("show"));
        Assert.Equal(new[] { "mph", "Touch", "Off", "0.6", "Low" }, new[] { "SpeedUnit", "Controls", "CameraTilt", "Sensitivity", "Antialiasing" }
            .Select(o => Start.Text("Menu/Content/Options/Settings/" + o + "/Select/Value")));
    }

    [Fact]
    public void FirstStartMeasuresTheDeviceSetsTheGraphicsAndTellsThenTheDailyBonusIsGiven()
    {
        StartServer();
        Start.ToMainMenu();
        // At the frame time in use here, the first start measures this device as slow and shows a
        // popup about lowered graphics.
        Assert.Equal("Graphics were set to low quality for smooth racing. You can change them in the options.", Start.Text("Menu/SettingsInitialized/Message"));
        // The benchmark result is stored as JSON in benchmarks.dat under the device folder. The
        // test expects performance 30 and the Low preset.
        var benchmarks = JsonUtility.FromJson<Benchmarks>(File.ReadAllText(Path.Combine(dataPath, "device-1", "benchmarks.dat")));
        Assert.Equal((30, GraphicsPreset.Low), (benchmarks.performance, benchmarks.preset));
        // The Low preset also halves texture size.
        Assert.Equal(TextureQuality.HalfSize, GameSettings.settings.Options.textureQuality);
        Assert.Contains("Analytics: benchmark Performance 30", Debug.Lines);
        Assert.Contains("Analytics: screen intro", Debug.Lines);
        // The daily bonus waits while the graphics popup is open, even after 2 s.
        FrameLoop.Run(2);
        Assert.False(Start.Shown("Menu/DailyBonus"));

        // After Ok the bonus is still hidden at 0.4 s, and it must appear within the following 0.2
        // s.
        Start.Click("Menu/SettingsInitialized/Ok");
        FrameLoop.Run(0.4f);
        Assert.False(Start.Shown("Menu/DailyBonus"));
        Start.Until("Menu/DailyBonus", 0.2f);
        // Day 1 is titled Today and later days are titled by number. Rewards rise by 100 a day,
        // from 100 to 500.
        Assert.Equal(new[] { "Today", "Day 2", "Day 3" }, new[] { 1, 2, 3 }.Select(d => Start.Text("Menu/DailyBonus/Day " + d + "/Title")));
        Assert.Equal(new[] { "100", "200", "300", "400", "500" }, Enumerable.Range(1, 5).Select(d => Start.Text("Menu/DailyBonus/Day " + d + "/Reward")));
        FrameLoop.Step();
        // The header still reads 1 000 coins before Collect. After the 1.2 s collect run it reads
        // 1 100, which is day 1's 100 added.
        Assert.Equal("1\u00A0000", Start.Text("Menu/Header/Coins"));
        Start.Click("Menu/DailyBonus/Collect");
        FrameLoop.Run(1.2f);
        Assert.Equal("1\u00A0100", Start.Text("Menu/Header/Coins"));
    }

    [Fact]
    public void AFastDeviceGetsHighSettingsWithoutThePopupAndTheNextDaysBonusIsStyledAsTheSecondButAnEarlierDayGivesNone()
    {
        var state = StartServer();
        // A frame time of 1/60 s makes the benchmark rate the device as fast. It is set back to
        // 1/30 s in finally so a failing assertion does not leave later tests with the shorter
        // frames.
        FrameLoop.frameTime = 1f / 60f;
        try
        {
            Start.ToMainMenu();
            // With no SettingsInitialized popup in the way, the bonus appears within a second.
            Start.Until("Menu/DailyBonus", 1f);
            Assert.False(Start.Shown("Menu/SettingsInitialized"));
            // A fast device gets full-size textures and medium antialiasing.
            Assert.Equal(TextureQuality.FullSize, GameSettings.settings.Options.textureQuality);
            Assert.Equal(QualitySettings.antiAliasing, Antialiasing.Medium);

            // Moving the server's BonusDay back one day makes the next start the second bonus day.
            // Day 1 keeps its title and gets a black border, while Day 2 is Today and rewards 200.
            lock (state.Lock) state.Players[0].BonusDay = state.Players[0].BonusDay.AddDays(-1);
            Start.Restart(dataPath);
            Start.DeviceAccount();
            Start.Until("Menu/DailyBonus", 1f);
            Assert.Equal(("Day 1", Color.black, "Today", "200"), (Start.Text("Menu/DailyBonus/Day 1/Title"), Start.Find<Image>("Menu/DailyBonus/Day 1/Border").color,
                Start.Text("Menu/DailyBonus/Day 2/Title"), Start.Text("Menu/DailyBonus/Day 2/Reward")));

            // Shifting BonusDay forward by a day means no bonus is due, so none shows within 2 s.
            lock (state.Lock) state.Players[0].BonusDay = state.Players[0].BonusDay.AddDays(1);
            Start.Restart(dataPath);
            Start.DeviceAccount();
            FrameLoop.Run(2);
            Assert.False(Start.Shown("Menu/DailyBonus"));
        }
        finally
        {
            FrameLoop.frameTime = 1f / 30f;
        }
    }

    [Fact]
    public void ProgressIsLoggedOncePerInstallAndTheRatingPromptComesAfterAWinForAnEstablishedPlayer()
    {
        var state = StartServer();
        Start.ToMainMenu();
        // Each progress event is logged exactly once and marked in preferences under a progress_
        // key.
        foreach (var action in new[] { "newUsers", "countrySelected", "mainMenu" })
        {
            Assert.Single(Debug.Lines, "Analytics: progress " + action);
            Assert.True(new PlayerPreferences().GetBool("progress_" + action, false));
        }
        Assert.False(Start.Shown("Menu/RateOurGame"));

        // Four days pass on the server clock before the restart. Without a win, the player still
        // gets no rating prompt.
        state.Clock.Advance(4 * 24 * 3600);
        Start.Restart(dataPath);
        Start.DeviceAccount();
        // The second start logs no progress events, because every flag is already set.
        Assert.DoesNotContain(Debug.Lines, line => line.StartsWith("Analytics: progress"));
        Assert.False(Start.Shown("Menu/RateOurGame"));

        // A singleplayer win followed by reloading the main menu brings up the rating prompt.
        Session.GetInstance().SetSingleplayerWin(true);
        SceneManager.LoadScene("mainMenu");
        Start.Until("Menu/RateOurGame");
        // Later hides the prompt, and the next menu load shows none.
        Start.Click("Menu/RateOurGame/Later");
        Assert.False(Start.Shown("Menu/RateOurGame"));
        SceneManager.LoadScene("mainMenu");
        FrameLoop.Run(1);
        Assert.False(Start.Shown("Menu/RateOurGame"));

        // Backdating RateOurGameLast by two days lets the prompt return on the next menu load.
        new PlayerPreferences().SetString("RateOurGameLast", DateTime.UtcNow.AddDays(-2).ToString());
        SceneManager.LoadScene("mainMenu");
        Start.Until("Menu/RateOurGame");
        // RateNow opens exactly one URL and records RateOurGameDone in preferences.
        Start.Click("Menu/RateOurGame/RateNow");
        Assert.Single(Application.OpenedUrls);
        Assert.True(new PlayerPreferences().GetBool("RateOurGameDone", false));
    }

    [Fact]
    public void ATileTooWideForWhatIsLeftOfTheLastRowGoesToANewRow()
    {
        // Three slots a row: two small tiles leave one slot, too few for the last, wide tile.
        var layout = new HorizontalTilesLayout(100, 100, 10, 340);
        var tiles = new System.Collections.Generic.List<Tile> { new Tile(1, "Rankings"), new Tile(1, "Options"), new Tile(2, "Race") };
        // arrange runs on a worker task with a 5 s limit. A layout that never places the wide tile
        // fails the test instead of hanging it. The wide tile starts the new row at x 10, y 120,
        // and the total size grows to 230.
        Assert.True(System.Threading.Tasks.Task.Run(() => layout.arrange(tiles)).Wait(5000));
        Assert.Equal((10f, 120f), (tiles[2].x, tiles[2].y));
        Assert.Equal(230f, layout.getScreenSize());
    }
}
