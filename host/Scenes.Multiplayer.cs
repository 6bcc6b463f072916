// Multiplayer: the main menu's tile, multiplayer screen (race tile, stats) and lobby; on the track scenes the opponents panel,
// checkpoint time fetching, the pause and end lobbies, the result splash and the rewards.
using NordaVel;
using Race;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Mode = UnityEngine.AnimatorConditionMode;

public static partial class Scenes
{
    /// <summary>
    /// Adds the Multiplayer tile on the main menu, the Multiplayer screen with its Race tile and
    /// stats, and the MultiplayerLobby screen with its error popup.
    /// </summary>
    static partial void MenuMultiplayer(MenuParts parts)
    {
        var machine = parts.machine;
        var locked = Add<BasePopupBehaviour>(parts.canvas, "MultiplayerLocked", false);
        Label(locked.gameObject, "Message", "Earn more trophies in races to unlock multiplayer.");
        Button(locked.gameObject, "Close", locked.Close);
        // The button gets no direct action; its clicks go to the tile's OnClick. The tile is given
        // one event that enters multiplayer and one that opens the locked popup.
        var button = Button(parts.mainButtons, "Multiplayer");
        var tile = button.gameObject.AddComponent<MultiplayerTileBehaviour>();
        button.onClick.AddPersistentListener(tile.OnClick);
        var lockedTile = Child(button.gameObject, "Locked");
        // The trophy requirement is 2, serialized as a byte.
        Serialized(tile, "trophyRequirement", (byte)2);
        Serialized(tile, "trophyNumber", Label(lockedTile, "TrophiesNeeded"));
        Serialized(tile, "lockedTile", lockedTile);
        Serialized(tile, "unlockedTile", Label(button.gameObject, "Unlocked", "MULTIPLAYER").gameObject);
        Serialized(tile, "player", parts.player);
        Serialized(tile, "enterMultiplayer", MultiplayerEvent(machine.EnterMultiplayer));
        Serialized(tile, "notEnoughTrophies", MultiplayerEvent(locked.Open));
        // Entered on the Multiplayer trigger from any state; this state shows the back button and
        // the multiplayer footer buttons.
        parts.Screen<MenuScreenState>("Multiplayer", "Multiplayer", init: s => { s.backButton = true; s.multiplayerButtons = true; });

        var race = Button(parts.multiplayerButtons, "Race");
        var raceTile = race.gameObject.AddComponent<MultiplayerRaceTileBehaviour>();
        race.onClick.AddPersistentListener(raceTile.OnClick);
        // A multiplayer race costs 1 fuel, serialized as a byte; the tile's event calls
        // EnterMultiplayerLobby.
        Serialized(raceTile, "fuelCost", (byte)1);
        Serialized(raceTile, "fuelNumber", Label(race.gameObject, "FuelCost"));
        Serialized(raceTile, "enterMultiplayer", MultiplayerEvent(machine.EnterMultiplayerLobby));
        var stats = Add<MultiplayerStatsBehaviour>(parts.multiplayerButtons, "Stats");
        Serialized(stats, "player", parts.player);
        // Field names double as child names with a capital first letter, winStreak to WinStreak.
        foreach (var field in new[] { "points", "maxPoints", "races", "wins", "winStreak", "maxWinStreak" })
            Serialized(stats, field, Label(stats.gameObject, char.ToUpper(field[0]) + field.Substring(1)));

        var error = Add<ErrorPopupBehaviour>(parts.canvas, "MultiplayerError", false);
        error.message = Label(error.gameObject, "Message");
        Button(error.gameObject, "Close", error.Close);
        // The lobby screen starts inactive and carries the times fetcher, the room finisher and
        // the rewards behaviour beside MultiplayerBehaviour.
        var screen = Child(parts.content, "MultiplayerLobby", false);
        screen.AddComponent<FetchMultiplayerTimesBehaviour>();
        screen.AddComponent<FinishMultiplayerRoomBehaviour>();
        Serialized(screen.AddComponent<MultiplayerRewardsBehaviour>(), "playerBehaviour", parts.player);
        var multiplayer = screen.AddComponent<MultiplayerBehaviour>();
        // toMenu is null here, so Leave calls lobby.OnClickLeave and no 5 s fetch timer is added.
        // The screen already carries its own FetchMultiplayerTimesBehaviour.
        var (lobby, back) = LobbyPanel(screen, parts.loader, null);
        back.onClick.AddPersistentListener(lobby.OnClickBack);
        Serialized(multiplayer, "lobby", lobby);
        // The room search label is hidden until MultiplayerBehaviour uses it.
        var loading = Label(screen, "Loading", "Looking for a room...").gameObject;
        loading.SetActive(false);
        Serialized(multiplayer, "loading", loading);
        Serialized(multiplayer, "tracksList", GameData.Tracks);
        Serialized(multiplayer, "nationalitiesList", GameData.Nationalities);
        Serialized(multiplayer, "loader", parts.loader);
        Serialized(multiplayer, "machine", machine);
        Serialized(multiplayer, "tracker", parts.tracker);
        Serialized(multiplayer, "errorPopup", error);
        Serialized(multiplayer, "notEnoughFuelError", "Not enough fuel for a multiplayer race. Refuel in the shop.");
        Serialized(multiplayer, "failedRoomFoundError", "No multiplayer room could be found. Please try again.");
        Serialized(multiplayer, "failedCloseRoomError", "The results of the room could not be loaded.");
        // The parent "Multiplayer" makes the lobby reachable only from the Multiplayer state; Back
        // returns there.
        parts.Screen<MultiplayerLobbyState>("MultiplayerLobby", "MultiplayerLobby", "Multiplayer");
    }

    /// <summary>
    /// Wraps one action in a new UnityEvent as a persistent listener, for the serialized event
    /// fields here and in LobbyPanel.
    /// </summary>
    static UnityEvent MultiplayerEvent(UnityAction action)
    {
        var e = new UnityEvent();
        e.AddPersistentListener(action);
        return e;
    }

    /// <summary>The lobby ("Lobby"): title, track, time, four player rows, Leave/Back/Start; in a track scene Leave goes to
    /// <paramref name="toMenu"/> and the room's times are fetched every 5 s (unscaled, so also in the pause menu).</summary>
    static (LobbyBehaviour lobby, Button back) LobbyPanel(GameObject parent, LoaderBehaviour loader, UnityAction toMenu, bool active = true)
    {
        var lobby = Add<LobbyBehaviour>(parent, "Lobby", active);
        var go = lobby.gameObject;
        var title = go.AddComponent<LobbyTitleBehaviour>();
        Serialized(title, "title", Label(go, "Title"));
        Serialized(title, "waitingForPlayers", "Waiting for players");
        Serialized(title, "startCountdown", "The race starts soon");
        Serialized(title, "raceInProgress", "Race in progress");
        Serialized(title, "raceEnded", "Race ended");
        Serialized(lobby, "trackInfo", Label(go, "Track"));
        Serialized(lobby, "timeInfo", Label(go, "Time"));
        // Four rows, Player1 to Player4, each with its own RacePoints container that starts
        // hidden.
        var rows = new LobbyPlayerRowBehaviour[4];
        for (int i = 0; i < rows.Length; i++)
        {
            var row = rows[i] = Add<LobbyPlayerRowBehaviour>(go, "Player" + (i + 1));
            Serialized(row, "points", Label(row.gameObject, "Points"));
            Serialized(row, "flag", Add<Image>(row.gameObject, "Flag"));
            Serialized(row, "nickname", Label(row.gameObject, "Nickname"));
            Serialized(row, "raceTime", Label(row.gameObject, "RaceTime"));
            var container = Add<Image>(row.gameObject, "RacePoints", false);
            Serialized(row, "racePointsContainer", container);
            Serialized(row, "racePoints", Label(container.gameObject, "Value"));
        }
        Serialized(lobby, "rows", rows);
        // The ?? picks toMenu when it is given, otherwise lobby.OnClickLeave.
        Serialized(lobby, "leaveButton", Button(go, "Leave", toMenu ?? lobby.OnClickLeave));
        var back = Button(go, "Back");
        Serialized(lobby, "backButton", back);
        var start = Button(go, "Start");
        Serialized(lobby, "startButton", start);
        Serialized(lobby, "startButtonText", Label(start.gameObject, "Text", "start"));
        Serialized(lobby, "loader", loader);
        // Only the track scene calls pass toMenu, so only their lobbies get the timer. It adds a
        // second FetchMultiplayerTimesBehaviour on the lobby object itself and calls its
        // FetchTimes every 5.
        if (toMenu != null)
        {
            var interval = go.AddComponent<UnscaledIntervalBehaviour>();
            Serialized(interval, "interval", 5f);
            Serialized(interval, "callback", MultiplayerEvent(go.AddComponent<FetchMultiplayerTimesBehaviour>().FetchTimes));
        }
        return (lobby, back);
    }

    /// <summary>A track scene's multiplayer parts: times fetched at the splits, the opponents panel (standings, remaining time), the
    /// pause menu's lobby, the end interface (lobby panel, result splash) and the rewards.</summary>
    static void MultiplayerRace(GameObject track, GameObject canvas, RaceStateMachineBehaviour race, RaceInterfaceBehaviour hud,
        MenuScreenBehaviour pauseScreen, LoaderBehaviour loader, EndRaceManager end, PlayerBehaviour player)
    {
        // foreach over a Transform visits only its direct children; each child with a
        // GapController gets a MultiplayerGapBehaviour.
        foreach (Transform child in track.transform)
            if (child.GetComponent<GapController>() != null) child.gameObject.AddComponent<MultiplayerGapBehaviour>();
        var opponents = Prefab<RectTransform>("Opponents").gameObject;
        var position = Label(opponents, "Position");
        var standings = position.gameObject.AddComponent<MultiplayerStandingsBehaviour>();
        Serialized(standings, "display", position);
        // With 2 and 4 the standings read "2/4".
        Serialized(standings, "format", "{0}/{1}");
        var remaining = Label(opponents, "RemainingTime");
        Serialized(remaining.gameObject.AddComponent<MultiplayerTimeBehaviour>(), "display", remaining);
        // The opponents template is handed to the HUD.
        hud.multiplayerInterface = opponents;

        var endInterface = Add<EndMultiplayerRaceInterfaceBehaviour>(canvas, "EndMultiplayer", false);
        // The pause lobby starts inactive and joins pauseScreen.screens. Its Back returns to the
        // race through race.Back, and its Leave calls BackToMenu.
        var (pauseLobby, pauseBack) = LobbyPanel(pauseScreen.content.gameObject, loader, endInterface.BackToMenu, false);
        pauseBack.onClick.AddPersistentListener(race.Back);
        pauseScreen.screens.Add(pauseLobby.gameObject);

        var panel = Add<EndScreen>(endInterface.gameObject, "EndScreen", false);
        Serialized(panel, "rectTransform", panel.GetComponent<RectTransform>());
        Serialized(panel, "parentTransform", endInterface.GetComponent<RectTransform>());
        // The end lobby is active inside the inactive EndScreen panel. Its Back and Leave buttons
        // and the Menu button below all call BackToMenu.
        var (lobby, back) = LobbyPanel(panel.gameObject, loader, endInterface.BackToMenu);
        back.onClick.AddPersistentListener(endInterface.BackToMenu);
        Button(panel.gameObject, "Menu", endInterface.BackToMenu);
        Serialized(endInterface, "scaler", canvas.GetComponent<CanvasScaler>());
        Serialized(endInterface, "endRace", end);
        Serialized(endInterface, "machine", race);
        Serialized(endInterface, "loader", loader);
        Serialized(endInterface, "lobby", lobby);
        Serialized(endInterface, "splashScreen", MultiplayerSplash());
        Serialized(endInterface, "endScreen", panel);
        // The end interface waits 1 before the race points, as serialized here.
        Serialized(endInterface, "waitBeforeRacePoints", 1f);
        // The race state machine gets the end interface; rewards are added on the end manager's
        // object.
        race.endMultiplayerInterface = endInterface;
        Serialized(end.gameObject.AddComponent<MultiplayerRewardsBehaviour>(), "playerBehaviour", player);
    }

    /// <summary>The result splash prefab and its Animator: the placement, then the rewards and ranks roll, then done.</summary>
    static MultiplayerSplashScreen MultiplayerSplash()
    {
        var splash = Prefab<MultiplayerSplashScreen>("Splash");
        var go = splash.gameObject;
        var animator = go.AddComponent<Animator>();
        var controller = new AnimatorController();
        // Placement raises SetTrophy with no time given and NextTrophy at 1.5. Info raises
        // RollRewardNumbers, then RollWorldRank at 1, RollNationalRank at 2 and TriggerDone at 3.
        // Placement moves to Info on the Info trigger; no transition leaves Info here.
        controller.AddState("Placement").Event("SetTrophy").Event("NextTrophy", 1.5f);
        controller.AddState("Info").Event("RollRewardNumbers").Event("RollWorldRank", 1f).Event("RollNationalRank", 2f).Event("TriggerDone", 3f);
        controller.AddTransition("Placement", "Info").When(Mode.Trigger, "Info");
        animator.runtimeAnimatorController = controller;
        Serialized(splash, "animator", animator);
        Serialized(splash, "placement", Label(go, "Placement"));
        Serialized(splash, "leftPlacementImage", Add<Image>(go, "LeftImage"));
        Serialized(splash, "rightPlacementImage", Add<Image>(go, "RightImage"));
        Serialized(splash, "coinsBalance", Rolling(go, "Coins"));
        Serialized(splash, "coinsAddition", Label(go, "CoinsAddition"));
        Serialized(splash, "fuelBalance", Rolling(go, "Fuel"));
        Serialized(splash, "fuelAddition", Label(go, "FuelAddition"));
        Serialized(splash, "worldPlacement", Rolling(go, "WorldRank"));
        Serialized(splash, "worldRankImprovement", Addition(go, "WorldRankChange"));
        Serialized(splash, "worldPlayers", Label(go, "WorldPlayers"));
        Serialized(splash, "nationalPlacement", Rolling(go, "NationalRank"));
        Serialized(splash, "nationalRankImprovement", Addition(go, "NationalRankChange"));
        Serialized(splash, "nationalPlayers", Label(go, "NationalPlayers"));
        Serialized(splash, "nationalFlag", Add<Image>(go, "Flag"));
        // The three format sections handle positive, negative and zero: 5 gives "+5", -3 gives
        // "-3" and 0 gives "0".
        Serialized(splash, "changeFormat", "{0:+0;-0;0}");
        Serialized(splash, "playersFormat", "of {0}");
        // One sprite per place, stored in firstPlacement, secondPlacement, thirdPlacement and
        // otherPlacement.
        foreach (var place in new[] { "first", "second", "third", "other" }) Serialized(splash, place + "Placement", new Sprite { name = place });
        return splash;
    }
}
