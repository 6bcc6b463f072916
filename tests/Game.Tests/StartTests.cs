// The start: device and Google Play sign-in, new players, the intro's data, the save file and push subscription sync.
using System;
using System.IO;
using System.Linq;
using NordaVel;
using NordaVel.Saves;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartOnADeviceAccountRegistersThePlayerAndTheNextStartGoesStraightToTheMenu()
    {
        var state = StartServer();
        // A player who already holds "Taken" makes the first nickname below collide.
        lock (state.Lock) state.NewPlayer("other-device", null, "Taken", 1, new[] { 1 });
        Start.Intro();
        Assert.True(Start.Shown("Intro/GooglePlayFailed"));
        Start.Click("Intro/GooglePlayFailed/DeviceAccount");
        Start.Until("Intro/Nationality");
        var rows = TextScreen.Find("Intro/Nationality/List").GetComponentsInChildren<NationalityCheckbox>();
        // The list shows four nationalities in this order.
        Assert.Equal(new[] { "GB", "DE", "ES", "FR" }, rows.Select(r => r.code.text));
        // "#2" picks a row by its index among the cloned rows; the player's Country is then
        // checked as 2 below.
        Start.Click("Intro/Nationality/List/Nationality(Clone)#2");
        Start.Click("Intro/Nationality/Confirm");
        Start.Until("Intro/Nickname");
        Start.Type("Intro/Nickname/Name", "Taken");
        Start.Click("Intro/Nickname/Confirm");
        // A taken nickname keeps the player on the nickname screen and shows the message there
        // instead of going on.
        Start.Until(() => Start.Text("Intro/Nickname/Message") == "This nickname is already taken");
        Assert.True(Start.Shown("Intro/Nickname"));
        Start.Type("Intro/Nickname/Name", "Rider");
        Start.Click("Intro/Nickname/Confirm");
        Start.Until("Menu/Content/MainMenu");

        GameServer.Player me;
        lock (state.Lock) me = state.Players.Single(p => p.Nickname == "Rider");
        // The new player is bound to the emulated device id "device-1" and gets the one track
        // listed.
        Assert.Equal(("device-1", 2, "1"), (me.DeviceId, me.Country, string.Join(",", me.Tracks)));
        Assert.Equal((uint)me.Id, GameSettings.settings.PlayerId);
        // The starting values the client holds after registration: currency, the daily bonus
        // table, one daily bonus, 5 fuel and 100 free coins.
        Assert.Equal(1100u, GameSettings.settings.Profile.Currency);
        Assert.Equal(new uint[] { 100, 200, 300, 400, 500 }, GameSettings.settings.dailyBonuses);
        Assert.Equal("Rider", PlayerState.GetInstance().GetNickname());
        Assert.Equal(1, PlayerState.GetInstance().GetDailyBonusCount());
        Assert.Equal(5, FuelState.GetInstance().GetAmount());
        Assert.Equal(100, FreeCoinsState.GetInstance().GetAmount());
        Assert.NotNull(Session.GetInstance());
        // Local save files are kept in a folder named after the device id.
        Assert.True(File.Exists(Path.Combine(dataPath, "device-1", "playerProfile.dat")));

        Start.Restart(dataPath);
        Start.DeviceAccount();
        Assert.Equal("Rider", Start.Text("Menu/Header/Nickname"));
        // Still two players after the restart, so the second start found the existing one and
        // registered no one new.
        lock (state.Lock) Assert.Equal(2, state.Players.Count);
        Assert.DoesNotContain(Debug.Lines, l => l.Contains("progress countrySelected"));
    }

    [Fact]
    public void AConnectionLostAtTheNicknameShowsTheFailedPopupWithoutTheLoadingLabel()
    {
        StartServer();
        Start.Intro();
        Start.Click("Intro/GooglePlayFailed/DeviceAccount");
        Start.Until("Intro/Nationality");
        Start.Click("Intro/Nationality/Confirm");
        Start.Until("Intro/Nickname");
        // The server address is cut only once the nickname screen is up, so just the nickname
        // confirm's request fails.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "offline");
        Start.Type("Intro/Nickname/Name", "Rider");
        Start.Click("Intro/Nickname/Confirm");
        Start.Until("Intro/Popups/Confirm");
        // The failed popup must show on its own, not above the loading label.
        Assert.False(Start.Shown("Intro/Loading"));
    }

    [Fact]
    public void GooglePlayPlayerIsOfferedTheDeviceAccountAndDecliningRegistersANewPlayer()
    {
        var state = StartServer();
        lock (state.Lock) state.NewPlayer("device-1", null, "OnDevice", 1, new[] { 1 });
        // These variables make the Google Play sign-in succeed with id "gpg-7" and name "Ace".
        Environment.SetEnvironmentVariable("GPG_PLAYER_ID", "gpg-7");
        Environment.SetEnvironmentVariable("GPG_PLAYER_NAME", "Ace");
        try
        {
            Start.Intro();
            Start.Until("Intro/LinkAccounts");
            // Because the device already has a player, the Google Play player is asked whether to
            // link to it.
            Assert.Equal("This device already plays as OnDevice. Link it to the Google Play account Ace?", Start.Text("Intro/LinkAccounts/Message"));
            Start.Click("Intro/LinkAccounts/Cancel");
            Start.Until("Intro/Nationality");
            Start.Click("Intro/Nationality/Confirm");
            Start.Until("Intro/Nickname");
            // The name field is prefilled with the Google Play name, so it is confirmed without
            // typing.
            Assert.Contains("[input] Intro/Nickname/Name: Ace", TextScreen.Execute("show"));
            Start.Click("Intro/Nickname/Confirm");
            Start.Until("Menu/Content/MainMenu");
            // Declining leaves the device player alone: the new second player carries only the
            // Google Play id and no device id.
            lock (state.Lock) Assert.Equal(("gpg-7", (string)null), (state.Players[1].GpgId, state.Players[1].DeviceId));
            Assert.Equal("Ace", Start.Text("Menu/Header/Nickname"));

            // Found by its Google Play id the next time: no popup at all.
            Start.Restart(dataPath);
            Start.Until("Menu/Content/MainMenu");
            Assert.False(Start.Shown("Intro/GooglePlayFailed"));
            // The files now sit in a folder named after the Google Play id.
            Assert.True(Directory.Exists(Path.Combine(dataPath, "gpg-7")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GPG_PLAYER_NAME", null);
        }
    }

    [Fact]
    public void AcceptingTheLinkJoinsGooglePlayToTheDevicePlayerAndDropsTheDeviceFiles()
    {
        var state = StartServer();
        // Registers "OnDevice" on "device-1" with no Google Play id yet.
        Start.ToMainMenu("OnDevice");
        Assert.True(Directory.Exists(Path.Combine(dataPath, "device-1")));
        Environment.SetEnvironmentVariable("GPG_PLAYER_ID", "gpg-9");
        Start.Restart(dataPath);
        Start.Until("Intro/LinkAccounts");
        Start.Click("Intro/LinkAccounts/Accept");
        Start.Until("Menu/Content/MainMenu");
        // Accepting adds the Google Play id to the existing player: one player holding both ids.
        lock (state.Lock) Assert.Equal(("gpg-9", "device-1", 1), (state.Players[0].GpgId, state.Players[0].DeviceId, state.Players.Count));
        Assert.Equal("OnDevice", Start.Text("Menu/Header/Nickname"));
        // The device-id folder is removed once the accounts are linked.
        Assert.False(Directory.Exists(Path.Combine(dataPath, "device-1")));
    }

    [Fact]
    public void AnOutdatedGameStopsAtTheUpdatePrompt()
    {
        var state = StartServer();
        // The server reports a game version the client does not match, so sign-in stops at the
        // update prompt.
        state.GameVersion = "9.9";
        Start.Intro();
        Start.Click("Intro/GooglePlayFailed/DeviceAccount");
        Start.Until("Intro/Nationality");
        Start.Click("Intro/Nationality/Confirm");
        Start.Until("Intro/Nickname");
        Start.Type("Intro/Nickname/Name", "Rider");
        Start.Click("Intro/Nickname/Confirm");
        Start.Until("Intro/Popups/GameUpdate");
        Assert.Equal("New version is available. Please update the game.", Start.Text("Intro/Popups/GameUpdate/Question"));
        // No fuel state was loaded, so the player's data was never set up.
        Assert.Null(FuelState.GetInstance());
        Start.Click("Intro/Popups/GameUpdate/Yes");
        // Yes opens exactly one URL.
        Assert.Single(Application.OpenedUrls);
        FrameLoop.Run(3);
        // After a few frames the game is still on the intro scene and goes no further.
        Assert.Equal("intro", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheServersSaveFileRefillsTheLocalStatisticsAndThePushSubscriptionIsSyncedOnce()
    {
        var state = StartServer();
        Start.ToMainMenu();
        var osid = OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId;
        // The push subscription id is stored on the server under the player after the first start.
        lock (state.Lock) Assert.Equal(osid, state.Players[0].OneSignal.Single().osid);

        var old = new Statistic("track-1");
        old.TopSpeed = 251f;
        old.StartReaction = 0.31f;
        var tracks = GameData.Tracks.getEnabledLeaderboardTracks();
        // A server-side profile is built as a Base64 save file that holds only the old statistic.
        var save = Convert.ToBase64String(SaveFileSerializer.Default(tracks).serialize(new SaveFile(new[] { old })));
        lock (state.Lock)
        {
            state.Players[0].Profile = save;
            // 75250 ms becomes a round time of 75.25 s, and splits of 30000 and 60000 ms become
            // gaps of 30 and 60 s.
            state.Times.Add(new GameServer.RaceTime { PlayerId = 1, TrackId = 1, Ms = 75250, Splits = new long[] { 30000, 60000 } });
        }
        // With the local statistics file deleted, the values checked below can only come from the
        // server's save file and race times.
        File.Delete(Path.Combine(dataPath, "device-1", "playerStats-track-1.dat"));

        Start.Restart(dataPath);
        Start.DeviceAccount();
        var stats = GameSettings.settings.getTrackStatistic("track-1");
        // As the only time on the track, it is ranked first both worldwide and nationally.
        Assert.Equal((251f, 0.31f, 75.25f, 1u, 1u), (stats.TopSpeed, stats.StartReaction, stats.RoundTime, stats.WorldRank, stats.NationalRank));
        Assert.Equal((30f, 60f), (stats.GetGapTime(1), stats.GetGapTime(2)));
        // Starting again does not add a second subscription entry.
        lock (state.Lock) Assert.Single(state.Players[0].OneSignal);
    }
}
