// The track scenes ("track-…"): the car "Formula", the race clock, start lights, checkpoints, finish line, penalty zone,
// the race UI with its Animator, the end screens, and the text-screen commands that stand in for physics and touch.
using System.Collections.Generic;
using System.Globalization;
using NordaVel;
using NordaVel.Car;
using Race;
using Tracking;
using UnityEngine;
using UnityEngine.UI;
using Mode = UnityEngine.AnimatorConditionMode;

public static partial class Scenes
{
    /// <summary>
    /// Builds the whole race scene in one pass. It creates objects, adds their components and then
    /// assigns the cross references between them. Objects are built before anything that points at
    /// them: the loader before the pause and stats screens, the end-race interface and stats before
    /// the EndRaceManager, and the manager before the initializer. A reordering has to keep every
    /// referenced object already in existence.
    /// </summary>
    static partial void Track(string scene)
    {
        // Registers the text-screen commands. The static trackCommands flag makes the registration
        // happen only once, so loading a track scene again does not add the same commands a second
        // time.
        TrackCommands();
        GameSettingsObject();
        var player = Root("Player").AddComponent<PlayerBehaviour>();
        player.tracksList = GameData.Tracks;
        player.nationalities = GameData.Nationalities;
        ColorsObject();

        var track = Root("Track");
        Add<Light>(track, "Directional light");
        var lights = Child(track, "StartLights");
        // Creates five start lights. Each one gets the "StartLight" tag and a "(o)" label child
        // that serves as its bulb object.
        for (int i = 1; i <= 5; i++)
        {
            var light = Add<StartLight>(lights, "StartLight" + i);
            light.tag = "StartLight";
            light.bulb = Label(light.gameObject, "Bulb", "(o)").gameObject;
        }
        // Creates two split points, "Split1" with position 1 and "Split2" with position 2.
        for (int i = 1; i <= 2; i++) Add<GapController>(track, "Split" + i).position = i;
        Add<FinishLineController>(track, "FinishLine");
        Add<PenaltyZoneController>(track, "PenaltyZone");
        Add<Collider>(track, "Barrier").material = new PhysicMaterial { name = "Pneu_barrier" };
        var carPosition = Child(track, "EndCarPosition");
        var lookAt = Child(track, "EndLookAt");
        // Places the end-screen look-at point 10 units along z. That is the same axis along which
        // CarMotion advances the car.
        lookAt.transform.position = new Vector3(0, 0, 10);
        // The end camera is created inactive, so the race starts on the car's own cameras.
        var endCamera = Add<Camera>(track, "EndCamera", false).gameObject;

        // Car returns the car root and hands out its drivetrain, dashboard, body and camera holder
        // through out parameters, for the HUD, clock, collector and end manager below.
        var car = Car(out var drivetrain, out var dash, out var body, out var mainCamera);

        var canvas = Root("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        // The race Animator, the RaceStateMachineBehaviour and the LeaderboardsListBehaviour all
        // sit on the canvas object. RaceLeaderboard later fetches the list with race.GetComponent,
        // so it must be on this same object before the leaderboards are built.
        var machine = canvas.AddComponent<Animator>();
        machine.runtimeAnimatorController = RaceController();
        var race = canvas.AddComponent<RaceStateMachineBehaviour>();
        race.tracksList = GameData.Tracks;
        var lists = canvas.AddComponent<LeaderboardsListBehaviour>();
        lists.tracksList = GameData.Tracks;
        lists.track = "track";
        // The loader is built here, ahead of the pause menu, the race stats and the false-start
        // popup, because each of them keeps a reference to it.
        var loader = Loader(canvas);

        var hud = Add<RaceInterfaceBehaviour>(canvas, "RaceInterface");
        var times = Child(hud.gameObject, "RaceTimes");
        var raceTime = Add<DrawRaceTime>(times, "RaceTime");
        // Only the race-time row is given the "penalty" warning label. The best-time and split
        // rows are built without one.
        raceTime.raceTime = TimeRow(raceTime.gameObject, "Time", true);
        var bestTime = Add<DrawBestTime>(times, "BestTime");
        bestTime.raceTime = TimeRow(bestTime.gameObject, "Best", false);
        var gapTime = Add<DrawGapTime>(times, "GapTime");
        gapTime.raceTime = TimeRow(gapTime.gameObject, "Split", false);
        var countdown = Label(hud.gameObject, "Countdown");
        hud.unityCar = drivetrain;
        hud.unityCarDashboard = dash;
        hud.raceStateMachine = race;
        hud.penalty = hud.gameObject.AddComponent<PenaltyZoneMessage>();
        // The dashboard and the other HUD parts below are prefabs, not scene children. Prefab
        // leaves them inactive unless asked otherwise; the dashboard is one that is built active.
        hud.dashboard = Dashboard();
        hud.pauseButton = Prefab<Button>("Pause");
        hud.pauseButton.gameObject.AddComponent<Image>();
        hud.penaltyZoneWarning = Prefab<Image>("PenaltyZoneWarning");
        Label(hud.penaltyZoneWarning.gameObject, "Text", "Track limits! Stay on the track.");
        hud.miniMap = Prefab<RectTransform>("MiniMap").gameObject;
        var tilt = Prefab<TiltCarControls>("TiltControls");
        // Pedal adds a UIItemController to each button. That component is what the "hold" and
        // "release" commands look up and press.
        tilt.kersButton = Pedal(tilt.gameObject, "Kers");
        tilt.brakeButton = Pedal(tilt.gameObject, "Brake");
        tilt.throttleButton = Pedal(tilt.gameObject, "Throttle");
        hud.tiltControls = tilt;
        var touch = Prefab<TouchCarControls>("TouchControls");
        touch.kersButton = Pedal(touch.gameObject, "Kers");
        touch.brakeButton = Pedal(touch.gameObject, "Brake");
        touch.throttleButton = Pedal(touch.gameObject, "Throttle");
        touch.steerLeftButton = Pedal(touch.gameObject, "Left");
        touch.steerRightButton = Pedal(touch.gameObject, "Right");
        hud.touchControls = touch;

        // The time-difference row lives on an inactive child of the canvas. It is handed to the
        // EndRaceManager as its raceTime.
        var difference = TimeRow(Child(canvas, "TimeDifference", false), "Difference", false);
        var quickInfo = Add<QuickInfoBehaviour>(canvas, "QuickInfo");
        Label(quickInfo.gameObject, "Text", "Tap the pedals to drive");

        var pause = Add<PauseMenuBehaviour>(canvas, "PauseMenu");
        pause.canvas = canvas.GetComponent<Canvas>();
        pause.loader = loader;
        pause.machine = race;
        // The pause screen's screens list is filled in this order: the main pause menu, the
        // options screen, then the leaderboard.
        var pauseScreen = MenuScreen(pause.gameObject, "Screen", race, "PAUSED");
        pause.menuScreen = pauseScreen.gameObject;
        // The child is named "PauseMenu", the same string given as contentName to the Animator's
        // Paused state.
        var pauseMenu = Child(pauseScreen.content.gameObject, "PauseMenu");
        pauseScreen.screens.Add(pauseMenu);
        // ResumeRace is the trigger on the Paused→Racing transition, and Options leads from Paused
        // to Options. Both trigger names must match those in RaceController.
        Button(pauseMenu, "Resume", () => race.Trigger("ResumeRace"));
        Button(pauseMenu, "Restart", pause.RestartRace);
        pause.optionsButton = Button(pauseMenu, "Options", () => race.Trigger("Options"));
        Button(pauseMenu, "Leaderboard", pause.Leaderboards);
        Button(pauseMenu, "Quit", pause.QuitRace);
        // PauseOptions also wires the screen's Accept button. Accept saves the options and then
        // fires Back.
        pauseScreen.screens.Add(PauseOptions(pauseScreen, race));
        pauseScreen.screens.Add(RaceLeaderboard(pauseScreen, race, machine).gameObject);

        var endInterface = Add<EndRaceInterfaceBehaviour>(canvas, "EndRace", false);
        endInterface.canvas = canvas.GetComponent<Canvas>();
        endInterface.machine = race;
        endInterface.rewardsList = GameData.Rewards;
        endInterface.splashScreen = Splash();
        // On the results screen, the Leaderboard button fires GlobalLeaderboard. From the
        // RaceStats state that moves to StatsGlobalLeaderboard.
        var statsScreen = MenuScreen(endInterface.gameObject, "Screen", race, "RACE RESULTS");
        var stats = RaceStats(statsScreen.content.gameObject, loader);
        statsScreen.screens.Add(stats.gameObject);
        statsScreen.screens.Add(RaceLeaderboard(statsScreen, race, machine).gameObject);
        // This replaces the empty list that MenuScreen created. The three names match the
        // raceStatsButtons list set on the RaceStats state.
        statsScreen.buttons = new List<Button>
        {
            Button(statsScreen.footer.gameObject, "Menu", stats.BackToMenu),
            Button(statsScreen.footer.gameObject, "Restart", stats.RestartRace),
            Button(statsScreen.footer.gameObject, "Leaderboard", () => race.Trigger("GlobalLeaderboard")),
        };
        // These back references can only be set here, once the pause, HUD and end interfaces and
        // both menu screens exist.
        endInterface.raceStats = stats;
        race.pauseMenu = pause;
        race.raceInterface = hud;
        race.endRaceInterface = endInterface;
        race.pauseMenuScreen = pauseScreen;
        race.raceStatsScreen = statsScreen;

        var overlay = Add<Fade>(canvas, "Overlay");
        overlay.image = overlay.gameObject.AddComponent<Image>();
        // The overlay starts as fully transparent black. Its loading label stays hidden until it
        // is shown.
        overlay.image.color = new Color(0, 0, 0, 0);
        overlay.loading = Label(overlay.gameObject, "Loading", "Loading...").gameObject;
        overlay.loading.SetActive(false);
        var popups = PopupsContainer(canvas);

        // The false-start popup starts inactive. Its Go button reloads the scene through the
        // loader.
        var falseStartPopup = Add<FalseStartTutorialPopupBehaviour>(canvas, "FalseStartTutorial", false);
        Label(falseStartPopup.gameObject, "Message", "False start! Wait until all the lights go out, then drive. The race restarts.");
        Serialized(falseStartPopup, "button", Button(falseStartPopup.gameObject, "Go", loader.Reload));

        var start = Root("RaceStart");
        start.AddComponent<RaceStartController>();
        // The countdown text is the "Countdown" label created on the HUD above.
        start.AddComponent<DrawCountDown>().text = countdown;

        var manager = Root("RaceTimeManager");
        var clock = manager.AddComponent<RaceTimeController>();
        clock.car = drivetrain;
        clock.raceTime = raceTime;
        clock.bestTime = bestTime;
        var collector = manager.AddComponent<CarDataCollector>();
        collector.formula = car;
        collector.formulaBody = body;
        manager.AddComponent<FetchMultiplayerTimesBehaviour>();
        manager.AddComponent<FinishMultiplayerRoomBehaviour>();
        // The fuel initializer gets a fresh, listener-less UnityEvent, so the field is not left
        // unassigned.
        manager.AddComponent<FuelInitializerBehaviour>().OnFuelInitialized = new UnityEngine.Events.UnityEvent();
        // The EndRaceManager collects the stats, overlay, car, cameras and the end positions set
        // up earlier in this method. It is then linked back from the end-race interface.
        var end = manager.AddComponent<EndRaceManager>();
        end.raceStateMachine = race;
        end.endRaceInterface = endInterface;
        end.raceStats = stats;
        end.quickInfo = quickInfo;
        end.raceTimeController = clock;
        end.overlay = overlay;
        end.car = car;
        end.carPosition = carPosition;
        end.lookAtObject = lookAt;
        end.mainCamera = mainCamera;
        end.endCamera = endCamera;
        end.raceTime = difference;
        end.popups = popups;
        endInterface.endRace = end;
        manager.AddComponent<GhostCarSpawner>().ghost = GhostPrefab();
        MultiplayerRace(track, canvas, race, hud, pauseScreen, loader, end, player);
        // The car's collision penalties report to the race clock built at RaceTimeManager.
        car.AddComponent<TrackCollisionPenaltiesBehaviour>().controller = clock;

        var init = Root("Race").AddComponent<InitializerBehaviour>();
        var benchmark = init.gameObject.AddComponent<RaceBenchmarkBehaviour>();
        // The benchmark is given a length of 10 and an analytics tracker on the same object.
        Serialized(benchmark, "length", 10f);
        Serialized(benchmark, "tracker", init.gameObject.AddComponent<AnalyticsInitializer>());
        init.racePrefab = GameObject.CreatePrefab("RaceBehaviour", typeof(RaceBehaviour));
        init.rewardsPrefab = GameObject.CreatePrefab("Rewards", typeof(RewardsSystemBehaviour));
        // The rewards prefab is kept inactive, the same as the prefabs Prefab builds by default.
        init.rewardsPrefab.SetActive(false);
        init.tracksList = GameData.Tracks;
        init.player = player;
        init.endRace = end;
        init.rewardsList = GameData.Rewards;
        init.endRaceInterface = endInterface;
        init.raceTutorial = RaceTutorial();
        init.shadows = init.gameObject.AddComponent<NordaVel.ShadowsSetting>();
        // The three false-start components share one "FalseStart" child of the initializer. The
        // tutorial part points at the popup, the race machine and the canvas scaler; the restart
        // part points at the loader.
        var falseStart = Child(init.gameObject, "FalseStart");
        init.falseStartTutorial = falseStart.AddComponent<FalseStartTutorial>();
        Serialized(init.falseStartTutorial, "popup", falseStartPopup);
        Serialized(init.falseStartTutorial, "race", race);
        Serialized(init.falseStartTutorial, "scaler", canvas.GetComponent<CanvasScaler>());
        init.falseStartRestart = falseStart.AddComponent<FalseStartRestart>();
        Serialized(init.falseStartRestart, "loader", loader);
        var warning = falseStart.AddComponent<FalseStartWarning>();
        Serialized(warning, "raceInterface", hud.transform);
        // Label returns the Text on the prefab's "Text" child, so .transform.parent.gameObject
        // goes back up to the active "FalseStartWarning" root. The warning therefore receives the
        // whole prefab, not just the label.
        Serialized(warning, "prefab", Label(Prefab<RectTransform>("FalseStartWarning", true).gameObject, "Text", "FALSE START").transform.parent.gameObject);
    }

    /// <summary>The main menu's track screens: the tracks of a difficulty ("Tracks"), the track detail ("Track"), the ghosts popup.</summary>
    static partial void MenuTracks(MenuParts parts)
    {
        // The tracks list screen gets the shared menu parts and a "Tiles" child as the container
        // for its tiles.
        var tracks = Add<TracksBehaviour>(parts.content, "Tracks");
        var go = tracks.gameObject;
        tracks.tracksList = GameData.Tracks;
        tracks.player = parts.player;
        tracks.difficulties = GameData.Difficulties;
        tracks.popups = parts.popups;
        tracks.machine = parts.machine;
        tracks.tracker = parts.tracker;
        tracks.lockedTile = parts.lockedTile;
        tracks.container = Child(go, "Tiles");
        tracks.loadingAnimation = Label(go, "Unlocking", "Unlocking...").gameObject;
        // The "Unlocking..." label is hidden until a purchase is in progress.
        tracks.loadingAnimation.SetActive(false);
        Serialized(tracks, "insufficientFundsMessage", "You need more coins for this track. Visit the shop?");
        Serialized(tracks, "unlockingTrackMessage", "Buy this track?");
        Serialized(tracks, "failedUnlockingMessage", "The track could not be bought. Try again?");
        // The tile prefab carries a RectTransform, an Image and a Button. Its click changes the
        // screen to "Track", which is the name under which the detail screen is registered below.
        var tile = GameObject.CreatePrefab("TrackTile", typeof(RectTransform), typeof(Image), typeof(Button));
        var trackTile = tile.AddComponent<TrackTileBehaviour>();
        trackTile.tileName = Label(tile, "Name");
        trackTile.trophy = Trophy(tile);
        tile.GetComponent<Button>().onClick.AddPersistentListener(() => parts.machine.ChangeScreen("Track"));
        tracks.tile = tile;
        // The third argument is "Race" here and "Tracks" for the detail screen, so the names chain
        // Race → Tracks → Track.
        parts.Screen<TracksState>("Tracks", "Tracks", "Race", s => s.backButton = true);

        var detail = Add<TrackDetailBehaviour>(parts.content, "Track");
        go = detail.gameObject;
        // The detail screen drives the menu canvas's Animator directly, rather than going through
        // parts.machine.
        detail.machine = parts.canvas.GetComponent<Animator>();
        detail.trackList = GameData.Tracks;
        detail.player = parts.player;
        detail.loader = parts.loader;
        detail.popups = parts.popups;
        // A format of "{0}" shows the track name unchanged.
        detail.trackNameFormat = "{0}";
        detail.preview = go.AddComponent<Image>();
        detail.trackName = Label(go, "Name");
        detail.personalBest = Label(go, "PersonalBest");
        detail.nationalRank = Label(go, "NationalRank");
        detail.worldRank = Label(go, "WorldRank");
        detail.nationalRecord = Label(go, "NationalRecord");
        detail.worldRecord = Label(go, "WorldRecord");
        detail.trophy = Trophy(go);
        detail.nextTrophy = Add<Text>(go, "NextTrophy").gameObject.AddComponent<NextTrophyBehaviour>();
        detail.leaderboardButton = Button(go, "Leaderboard");
        detail.ghostsButton = Button(go, "Ghosts");
        detail.startButton = Button(go, "Start");
        parts.Screen<TrackState>("Track", "Track", "Tracks", s => s.backButton = true);

        // The ghosts popup is created inactive under the popups container and stored on it. Its
        // Close button calls the container's CloseGhosts.
        var ghosts = parts.popups.ghosts = Add<GhostsPopupBehaviour>(parts.popups.gameObject, "Ghosts", false);
        ghosts.personalBest = Checkbox(ghosts.gameObject, "PersonalBest");
        ghosts.nationalRecord = Checkbox(ghosts.gameObject, "NationalRecord");
        ghosts.worldRecord = Checkbox(ghosts.gameObject, "WorldRecord");
        ghosts.nextTrophy = Checkbox(ghosts.gameObject, "NextTrophy");
        Button(ghosts.gameObject, "Close", parts.popups.CloseGhosts);
    }

    /// <summary>
    /// Builds a trophy image with a TrackTrophyBehaviour on a "Trophy" child. The track tiles and
    /// the track detail both use it.
    /// </summary>
    static TrackTrophyBehaviour Trophy(GameObject parent)
    {
        var trophy = Add<Image>(parent, "Trophy").gameObject.AddComponent<TrackTrophyBehaviour>();
        // Sets one sprite for each tier. Each sprite goes into a serialized field named after its
        // tier and is given the same name, for example the field "gold" gets the sprite named
        // "gold".
        foreach (var type in new[] { "bronze", "silver", "gold", "platinum" }) Serialized(trophy, type, new Sprite { name = type });
        return trophy;
    }

    /// <summary>
    /// A checkbox is a Button on the same object plus a "[x]" label that acts as its checkmark
    /// object.
    /// </summary>
    static CheckboxBehaviour Checkbox(GameObject parent, string name)
    {
        var checkbox = Add<CheckboxBehaviour>(parent, name);
        checkbox.button = checkbox.gameObject.AddComponent<Button>();
        checkbox.checkmark = Label(checkbox.gameObject, "Check", "[x]").gameObject;
        return checkbox;
    }

    /// <summary>The race Animator controller: racing, the pause menu and its screens, the tutorial, the end states and race stats.</summary>
    static AnimatorController RaceController()
    {
        // A Mode.Trigger transition fires only from its source state. That is why the same trigger
        // names drive both the pause-menu pages and the result-screen pages. For example,
        // GlobalLeaderboard leads from Paused to GlobalLeaderboard, but from RaceStats it leads to
        // StatsGlobalLeaderboard.
        var c = new AnimatorController();
        c.AddState("Racing").Add<RacingState>();
        // Paused carries two behaviours. One selects the pause menu screen, the other names the
        // "PauseMenu" content.
        c.AddState("Paused").Add<RaceScreenState>(s => s.menuScreen = eMenuScreen.PauseMenuScreen).Add<PausedRaceState>(s => s.contentName = "PauseMenu");
        c.AddState("Options").Add<PauseMenuOptionsState>(s => s.backButton = s.acceptButton = true);
        c.AddState("GlobalLeaderboard").Add<PauseMenuLeaderboardState>(s => { s.contentName = "Leaderboard"; s.backButton = s.IsGlobalLeaderboard = true; });
        c.AddState("LocalLeaderboard").Add<PauseMenuLeaderboardState>(s => { s.contentName = "Leaderboard"; s.backButton = s.IsLocalLeaderboard = true; });
        c.AddState("Lobby").Add<PauseMenuLobbyState>(s => { s.contentName = "Lobby"; s.backButton = true; });
        // Tutorial has no behaviour. It is entered only through the "Tutorial" trigger below and
        // has no transition out.
        c.AddState("Tutorial");
        c.AddState("EndedRace").Add<EndedRaceState>();
        c.AddState("EndedMultiplayerRace").Add<EndedMultiplayerRaceState>();
        c.AddState("EndedMultiplayer").Add<EndedMultiplayerState>();
        // RaceStats selects the results screen, and its button list matches the footer buttons
        // built in Track.
        c.AddState("RaceStats").Add<RaceScreenState>(s => s.menuScreen = eMenuScreen.RaceStatsScreen)
            .Add<RaceStatsState>(s => { s.contentName = "RaceStats"; s.raceStatsButtons = new List<string> { "Menu", "Restart", "Leaderboard" }; });
        c.AddState("StatsGlobalLeaderboard").Add<RaceStatsLeaderboardState>(s => { s.contentName = "Leaderboard"; s.backButton = s.IsGlobalLeaderboard = true; });
        c.AddState("StatsLocalLeaderboard").Add<RaceStatsLeaderboardState>(s => { s.contentName = "Leaderboard"; s.backButton = s.IsLocalLeaderboard = true; });
        // A null source makes these transitions reachable from any state. A Tutorial, EndRace,
        // EndMultiplayerRace or EndMultiplayer trigger therefore wins whatever the current state
        // is.
        foreach (var (trigger, state) in new[] { ("Tutorial", "Tutorial"), ("EndRace", "EndedRace"), ("EndMultiplayerRace", "EndedMultiplayerRace"), ("EndMultiplayer", "EndedMultiplayer") })
            c.AddTransition(null, state).When(Mode.Trigger, trigger);
        c.AddTransition("Racing", "Paused").When(Mode.Trigger, "PauseRace");
        c.AddTransition("Paused", "Racing").When(Mode.Trigger, "ResumeRace");
        c.AddTransition("Paused", "Options").When(Mode.Trigger, "Options");
        c.AddTransition("Paused", "GlobalLeaderboard").When(Mode.Trigger, "GlobalLeaderboard");
        c.AddTransition("Paused", "Lobby").When(Mode.Trigger, "Lobby");
        c.AddTransition("GlobalLeaderboard", "LocalLeaderboard").When(Mode.Trigger, "LocalLeaderboard");
        c.AddTransition("LocalLeaderboard", "GlobalLeaderboard").When(Mode.Trigger, "GlobalLeaderboard");
        c.AddTransition("EndedRace", "RaceStats").When(Mode.Trigger, "RaceStats");
        c.AddTransition("RaceStats", "StatsGlobalLeaderboard").When(Mode.Trigger, "GlobalLeaderboard");
        c.AddTransition("StatsGlobalLeaderboard", "StatsLocalLeaderboard").When(Mode.Trigger, "LocalLeaderboard");
        c.AddTransition("StatsLocalLeaderboard", "StatsGlobalLeaderboard").When(Mode.Trigger, "GlobalLeaderboard");
        // Each pause sub-page returns to Paused on Back and jumps straight to Racing on
        // CancelPauseMenu. For example: Racing, then PauseRace to Paused, then Options to Options,
        // then Back to Paused, then CancelPauseMenu to Racing.
        foreach (var state in new[] { "Options", "GlobalLeaderboard", "LocalLeaderboard", "Lobby" })
        {
            c.AddTransition(state, "Paused").When(Mode.Trigger, "Back");
            c.AddTransition(state, "Racing").When(Mode.Trigger, "CancelPauseMenu");
        }
        c.AddTransition("Paused", "Racing").When(Mode.Trigger, "CancelPauseMenu");
        // The result leaderboards go Back to RaceStats, not to Paused. They have no
        // CancelPauseMenu transition.
        c.AddTransition("StatsGlobalLeaderboard", "RaceStats").When(Mode.Trigger, "Back");
        c.AddTransition("StatsLocalLeaderboard", "RaceStats").When(Mode.Trigger, "Back");
        return c;
    }

    /// <summary>The pause menu's options screen ("Options"), as the main menu's; Accept saves them and goes back.</summary>
    static GameObject PauseOptions(MenuScreenBehaviour screen, RaceStateMachineBehaviour race)
    {
        // The options panel is built inside the pause screen's content and its object is returned,
        // so it can be added to the screen's screens list.
        var options = OptionsPanel(screen.content.gameObject, false);
        // UnityEvent listeners run in the order they were added, so Save runs before Back leaves
        // the Options state.
        screen.acceptButton.onClick.AddPersistentListener(options.Save);
        screen.acceptButton.onClick.AddPersistentListener(() => race.Trigger("Back"));
        return options.gameObject;
    }

    /// <summary>The car: physics-package stand-ins, controllers, dashboard child "DashBoard", cameras, blob shadow.</summary>
    static GameObject Car(out Drivetrain drivetrain, out DashBoard dash, out GameObject body, out GameObject cameras)
    {
        // The car root is tagged "Car". The Drive command finds it by its name, "Formula".
        var car = Root("Formula");
        car.tag = "Car";
        drivetrain = car.AddComponent<Drivetrain>();
        drivetrain.maxPower = 600;
        drivetrain.maxTorque = 400;
        car.AddComponent<CarDynamics>();
        car.AddComponent<UICarController>();
        car.AddComponent<FullUICarController>();
        car.AddComponent<AICarController>();
        car.AddComponent<StopAI>().stopAtEndRace = true;
        car.AddComponent<SoundController>();
        car.AddComponent<Collider>();
        car.AddComponent<CarEndRaceController>();
        car.AddComponent<CarMotion>();
        body = Child(car, "Body");
        var renderer = body.AddComponent<MeshRenderer>();
        renderer.materials = new[] { new Material(Shader.Find("Car")) };
        PaintedCar(car, renderer);
        var shading = car.AddComponent<ShadingBehaviour>();
        // Each Mesh() call creates a new MeshMaterial, all of them pointing at the single body
        // renderer. The body, the helmet and all four wheels therefore share one renderer.
        MeshMaterial Mesh() => Serialized(new MeshMaterial(), "mesh", renderer);
        Serialized(shading, "formula", Mesh());
        Serialized(shading, "helmet", Mesh());
        Serialized(shading, "wheels", new[] { Mesh(), Mesh(), Mesh(), Mesh() });
        dash = Add<DashBoard>(car, "DashBoard");
        dash.drivetrain = drivetrain;
        // unitSetting is static, so every DashBoard reads the speed unit through this delegate. It
        // queries GameSettings on each call rather than once.
        DashBoard.unitSetting = () => GameSettings.settings.SpeedUnit;
        dash.digitalSpeedoOnBoard = Child(dash.gameObject, "Speedo");
        dash.digitalSpeedoOnBoard.AddComponent<TextMesh>();
        Add<Projector>(car, "BlobShadowProjector");
        cameras = Child(car, "Cameras");
        var views = cameras.AddComponent<CarCamerasController>();
        // Five cameras, "Camera0" to "Camera4", go into the controller's array in that order.
        views.cameras = new GameObject[5];
        for (int i = 0; i < 5; i++) views.cameras[i] = Add<Camera>(cameras, "Camera" + i).gameObject;
        return car;
    }

    /// <summary>Moves the car along its track by the drivetrain's speed (the host plays physics); a stopped car stays.</summary>
    class CarMotion : MonoBehaviour
    {
        /// <summary>
        /// Dividing the drivetrain's km/h by 3.6 gives m/s, and multiplying by the frame time gives
        /// metres along z. At 180 km/h (50 m/s) and a 0.02 s frame, the car moves 1 unit. A
        /// negative speed moves it backwards, and 0 leaves it where it is.
        /// </summary>
        void Update()
        {
            // A car driven by the AI controller is not moved here.
            if (GetComponent<CarDynamics>().controller == CarDynamics.Controller.ai) return;
            transform.position += new Vector3(0, 0, GetComponent<Drivetrain>().speedKmh / 3.6f * Time.deltaTime);
        }
    }

    static void ColorsObject()
    {
        // Colours are RGBA in the 0–1 range. Odd rows use the same grey as the background, and
        // even rows are white.
        var colors = Root("Colors").AddComponent<Formula.Colors>();
        colors.error = new Color(1, 0, 0, 1);
        colors.success = new Color(0, 1, 0, 1);
        colors.basic = Color.white;
        colors.background = new Color(0.5f, 0.5f, 0.5f, 1);
        colors.oddRow = new Color(0.5f, 0.5f, 0.5f, 1);
        colors.evenRow = Color.white;
        colors.black = Color.black;
        // The world-record colour, magenta, is set through Serialized rather than by a field
        // assignment.
        Serialized(colors, "worldRecord", new Color(1, 0, 1, 1));
    }

    /// <summary>
    /// Creates a prefab root with only a RectTransform and adds the requested component. The prefab
    /// is inactive unless active is true.
    /// </summary>
    static T Prefab<T>(string name, bool active = false) where T : Component
    {
        var prefab = GameObject.CreatePrefab(name, typeof(RectTransform));
        prefab.SetActive(active);
        return prefab.AddComponent<T>();
    }

    /// <summary>
    /// A button that also has a UIItemController, which makes it pressable by the hold and release
    /// commands.
    /// </summary>
    static Button Pedal(GameObject parent, string name)
    {
        var button = Button(parent, name);
        button.gameObject.AddComponent<UIItemController>();
        return button;
    }

    /// <summary>
    /// The row's components are added to the given object itself. Only the title, value and
    /// optional penalty labels are children. The title is upper-cased, so "Best" shows as "BEST".
    /// </summary>
    static RaceTimeBehaviour TimeRow(GameObject on, string title, bool warning)
    {
        var row = on.AddComponent<RaceTimeBehaviour>();
        row.panel = on.AddComponent<Image>();
        row.title = Label(on, "Title", title.ToUpper());
        row.time = Label(on, "Value");
        if (warning) row.warning = Label(on, "Penalty", "penalty").gameObject;
        return row;
    }

    /// <summary>The dashboard prefab (active: RaceInterfaceBehaviour finds its parts right after Instantiate): tachometer, gear,
    /// speed and unit, KERS with its own button (read from Awake on) and bar.</summary>
    static DashboardBehaviour Dashboard()
    {
        // Built active: the summary notes that RaceInterfaceBehaviour finds its parts right after
        // Instantiate.
        var dashboard = Prefab<DashboardBehaviour>("Dashboard", true);
        dashboard.gameObject.AddComponent<Image>();
        dashboard.unlit = new Sprite { name = "unlit" };
        dashboard.tachometerLit = new Sprite { name = "shift" };
        dashboard.kersLit = new Sprite { name = "kers" };
        dashboard.bothLit = new Sprite { name = "shift+kers" };
        // The Drive command's default rpm is 9000 plus 200 for each km/h above a multiple of 45.
        // For example, "drive 85" gives 9000 + 40 × 200 = 17000 and reaches this value, while
        // "drive 80" gives 16000.
        dashboard.shiftingRpm = 17000;
        var go = dashboard.gameObject;
        Add<TachometerBehaviour>(go, "Tachometer");
        Add<Text>(go, "Gear").gameObject.AddComponent<GearBehaviour>();
        Add<Text>(go, "Speed").gameObject.AddComponent<SpeedBehaviour>();
        Add<Text>(go, "Unit").gameObject.AddComponent<SpeedUnitBehaviour>();
        var kers = Add<KersBehaviour>(go, "Kers");
        kers.controller = KersBehaviour.Controller.Button;
        kers.capacity = 4;
        kers.addedPower = 80;
        kers.addedTorque = 60;
        // The KERS button is a Pedal inside the "Kers" object, so "hold" can press it the same way
        // as the other pedals.
        kers.gameObject.AddComponent<KersButtonInputBehaviour>().kersButton = Pedal(kers.gameObject, "Button");
        kers.KersInterface = Add<KersInterfaceBehaviour>(go, "KersBar");
        kers.KersInterface.gameObject.AddComponent<Image>().material = new Material(Shader.Find("Kers"));
        // The KERS bar has a length of 270 and goes from red when empty to green when full.
        kers.KersInterface.length = 270;
        kers.KersInterface.full = new Color(0, 1, 0, 1);
        kers.KersInterface.empty = new Color(1, 0, 0, 1);
        return dashboard;
    }

    /// <summary>A MenuScreenBehaviour with header (title), content and footer (Back = race.Back, Accept).</summary>
    static MenuScreenBehaviour MenuScreen(GameObject parent, string name, RaceStateMachineBehaviour race, string title)
    {
        // Header, content and footer are plain children. Back calls race.Back, while Accept gets
        // no listener here; PauseOptions adds its listeners. Both lists start empty for the
        // callers to fill.
        var screen = Add<MenuScreenBehaviour>(parent, name);
        screen.header = Child(screen.gameObject, "Header").transform;
        Label(screen.header.gameObject, "Title", title);
        screen.content = Child(screen.gameObject, "Content").transform;
        screen.footer = Child(screen.gameObject, "Footer").transform;
        screen.backButton = Button(screen.footer.gameObject, "Back", race.Back);
        screen.acceptButton = Button(screen.footer.gameObject, "Accept");
        screen.screens = new List<GameObject>();
        screen.buttons = new List<Button>();
        return screen;
    }

    /// <summary>The race leaderboard screen ("Leaderboard") of a menu screen; tabs switch world/national.</summary>
    static LeaderboardBehaviour RaceLeaderboard(MenuScreenBehaviour screen, RaceStateMachineBehaviour race, Animator machine)
    {
        // The leaderboard is created inactive. Its World and National tabs fire GlobalLeaderboard
        // and LocalLeaderboard, and which state those lead to depends on the current Animator
        // state.
        var board = Add<LeaderboardBehaviour>(screen.content.gameObject, "Leaderboard", false);
        var go = board.gameObject;
        board.machine = machine;
        board.title = Label(go, "Title");
        board.valueTitle = Label(go, "ValueTitle", "TIME");
        board.global = Button(go, "World", () => race.Trigger("GlobalLeaderboard"));
        board.local = Button(go, "National", () => race.Trigger("LocalLeaderboard"));
        board.scrollRect = Add<ScrollRect>(go, "Scroll");
        board.rows = Child(board.scrollRect.gameObject, "Rows");
        // The cast needs the "Rows" child to carry a RectTransform. Otherwise the cast throws.
        board.scrollRect.content = (RectTransform)board.rows.transform;
        board.rowPrefab = LeaderboardRow(GameObject.CreatePrefab("Row", typeof(RectTransform)));
        // The row prefab is kept inactive, while the "Player" row is a live child that uses the
        // same layout.
        board.rowPrefab.gameObject.SetActive(false);
        board.player = LeaderboardRow(Child(go, "Player"));
        board.cache = Add<LeaderboardRowCacheBehaviour>(go, "Cache", false);
        board.cache.prefab = board.rowPrefab.gameObject;
        // The cache is created inactive and only switched on after its prefab is set. Its Awake
        // therefore runs with the prefab already assigned.
        board.cache.gameObject.SetActive(true);
        // This needs the LeaderboardsListBehaviour on the race object, which Track adds to the
        // canvas.
        board.leaderboardList = race.GetComponent<LeaderboardsListBehaviour>();
        board.nationalitiesList = GameData.Nationalities;
        board.tracksList = GameData.Tracks;
        board.titlePrefix = "";
        board.loadingAnimation = Label(go, "Loading", "Loading...").gameObject;
        return board;
    }

    static LeaderboardRowBehaviour LeaderboardRow(GameObject row)
    {
        var behaviour = row.AddComponent<LeaderboardRowBehaviour>();
        behaviour.background = row.AddComponent<Image>();
        behaviour.placement = Label(row, "Placement");
        behaviour.nationality = Add<Image>(row, "Flag");
        behaviour.nickname = Label(row, "Nickname");
        // The points field is filled by a label named "Time".
        behaviour.points = Label(row, "Time");
        return behaviour;
    }

    /// <summary>The race statistics ("RaceStats"), with its scroll view; hidden by EndRaceManager until the stats show.</summary>
    static RaceStatsBehaviour RaceStats(GameObject parent, LoaderBehaviour loader)
    {
        var stats = Add<RaceStatsBehaviour>(parent, "RaceStats");
        var go = stats.gameObject;
        stats.loader = loader;
        var scroll = Add<ScrollRect>(go, "Scroll");
        scroll.content = (RectTransform)Child(scroll.gameObject, "Content").transform;
        stats.raceTimeTitle = Label(go, "RaceTimeTitle");
        stats.raceTime = Label(go, "RaceTime");
        stats.bestTime = Label(go, "BestTime");
        stats.reactionTime = Label(go, "Reaction");
        stats.topSpeed = Label(go, "TopSpeed");
        stats.totalPenalty = Label(go, "Penalty");
        stats.nextGoal = Label(go, "NextGoal");
        stats.nationalRank = Rolling(go, "NationalRank");
        stats.nationalRankChange = Addition(go, "NationalRankChange");
        stats.worldRank = Rolling(go, "WorldRank");
        stats.worldRankChange = Addition(go, "WorldRankChange");
        stats.validTimeTitle = "RACE TIME";
        stats.invalidTimeTitle = "INVALID TIME";
        // A two-section custom format: positive values take "+0" and negative values "-0". Zero
        // falls into the first section, so 3 shows "+3", -2 shows "-2" and 0 shows "+0".
        stats.changeFormat = "{0:+0;-0}";
        return stats;
    }

    static RollingNumber Rolling(GameObject parent, string name)
    {
        var number = Add<RollingNumber>(parent, name);
        // Takes the Text found on the rolling number's own object and adds a RollingNumberFormat
        // next to it.
        Serialized(number, "text", number.GetComponent<Text>());
        Serialized(number, "format", number.gameObject.AddComponent<RollingNumberFormat>());
        return number;
    }

    static SplashAddition Addition(GameObject parent, string name)
    {
        var addition = Add<SplashAddition>(parent, name);
        Serialized(addition, "number", addition.gameObject.AddComponent<Text>());
        Serialized(addition, "background", addition.gameObject.AddComponent<Image>());
        // Positive changes show green and negative changes show red.
        Serialized(addition, "positive", new Color(0, 1, 0, 1));
        Serialized(addition, "negative", new Color(1, 0, 0, 1));
        return addition;
    }

    /// <summary>The trophy splash prefab and its Animator: one step per beaten trophy, then the rankings, then done.</summary>
    static SingleplayerSplashScreen Splash()
    {
        var splash = Prefab<SingleplayerSplashScreen>("Splash");
        var go = splash.gameObject;
        var animator = go.AddComponent<Animator>();
        var controller = new AnimatorController();
        // The two trophy states are identical. A Fade trigger alternates between them, so each
        // trophy enters a fresh state and its SetTrophy and NextTrophy (at 1.5 s) events fire
        // again.
        controller.AddState("Trophy").Event("SetTrophy").Event("NextTrophy", 1.5f);
        controller.AddState("NextTrophy").Event("SetTrophy").Event("NextTrophy", 1.5f);
        // Info is reachable from any state. Its events fire in sequence: reward numbers first,
        // world rank at 1 s, national rank at 2 s, then TriggerDone at 3 s.
        controller.AddState("Info").Event("RollRewardNumbers").Event("RollWorldRank", 1f).Event("RollNationalRank", 2f).Event("TriggerDone", 3f);
        controller.AddTransition("Trophy", "NextTrophy").When(Mode.Trigger, "Fade");
        controller.AddTransition("NextTrophy", "Trophy").When(Mode.Trigger, "Fade");
        controller.AddTransition(null, "Info").When(Mode.Trigger, "Info");
        animator.runtimeAnimatorController = controller;
        Serialized(splash, "animator", animator);
        Serialized(splash, "trophyName", Label(go, "Trophy"));
        Serialized(splash, "trophyImage", Add<Image>(go, "TrophyImage"));
        Serialized(splash, "coinsBalance", Rolling(go, "Coins"));
        Serialized(splash, "coinsAddition", Label(go, "CoinsAddition"));
        Serialized(splash, "trophiesCount", Rolling(go, "Trophies"));
        Serialized(splash, "trophiesAddition", Label(go, "TrophiesAddition"));
        Serialized(splash, "worldPlacement", Rolling(go, "WorldRank"));
        Serialized(splash, "worldRankImprovement", Label(go, "WorldRankChange"));
        Serialized(splash, "worldPlayers", Label(go, "WorldPlayers"));
        Serialized(splash, "nationalPlacement", Rolling(go, "NationalRank"));
        Serialized(splash, "nationalRankImprovement", Label(go, "NationalRankChange"));
        Serialized(splash, "nationalPlayers", Label(go, "NationalPlayers"));
        Serialized(splash, "nationalFlag", Add<Image>(go, "Flag"));
        Serialized(splash, "changeFormat", "{0:+0;-0}");
        // A total of 1200 players shows as "of 1200".
        Serialized(splash, "playersFormat", "of {0}");
        // The trophy sprites are set the same way as in Trophy, one serialized field per tier with
        // the sprite named after it.
        foreach (var trophy in new[] { "bronze", "silver", "gold", "platinum" }) Serialized(splash, trophy, new Sprite { name = trophy });
        return splash;
    }

    /// <summary>The first-race tutorial prefab: pages and a Next button.</summary>
    static RaceTutorialBehaviour RaceTutorial()
    {
        var tutorial = Prefab<RaceTutorialBehaviour>("RaceTutorial", true);
        tutorial.gameObject.AddComponent<CanvasScaler>();
        var pages = tutorial.tutorialPages = tutorial.gameObject.AddComponent<PagesBehaviour>();
        // Three texts produce panels "Page1" to "Page3". Only the first stays active, and Next
        // calls NextPanel.
        var texts = new[] { "Tilt the phone to steer.", "Hold the pedals to speed up and to brake.", "Hold KERS for a boost. Beat the trophy times!" };
        pages.panels = new GameObject[texts.Length];
        for (int i = 0; i < texts.Length; i++) pages.panels[i] = Label(tutorial.gameObject, "Page" + (i + 1), texts[i]).gameObject;
        for (int i = 1; i < texts.Length; i++) pages.panels[i].SetActive(false);
        pages.NextButton = Button(tutorial.gameObject, "Next", pages.NextPanel);
        Label(pages.NextButton.gameObject, "Text", "next");
        return tutorial;
    }

    static ShadowAI GhostPrefab()
    {
        // The ghost prefab carries only a ShadowAI. The GhostCarSpawner is given this component.
        var ghost = GameObject.CreatePrefab("Ghost", typeof(ShadowAI));
        return ghost.GetComponent<ShadowAI>();
    }

    /// <summary>LoaderBehaviour with its TrackLoaderBehaviour and the loading screen.</summary>
    static LoaderBehaviour Loader(GameObject parent)
    {
        var go = Child(parent, "Loader");
        // The TrackLoaderBehaviour sits on the same "Loader" child as the LoaderBehaviour, with
        // percentsForScene set to 0.7.
        Serialized(go.AddComponent<TrackLoaderBehaviour>(), "percentsForScene", 0.7f);
        var loader = go.AddComponent<LoaderBehaviour>();
        loader.loadingScreen = LoadingScreen(go);
        return loader;
    }

    static bool trackCommands;

    /// <summary>Commands of the physics and touch stand-in: trigger, collide, drive, hold, release, where.</summary>
    static void TrackCommands()
    {
        if (trackCommands) return;
        trackCommands = true;
        // trigger sends OnTriggerEnter to the first object, with the second object's Collider as
        // the argument.
        TextScreen.AddCommand("trigger", a => Touch(a, (target, other) => target.SendMessage("OnTriggerEnter", other)));
        // collide wraps the second object's Collider in a new Collision before sending
        // OnCollisionEnter.
        TextScreen.AddCommand("collide", a => Touch(a, (target, other) => target.SendMessage("OnCollisionEnter", new Collision { collider = other })));
        TextScreen.AddCommand("drive", Drive);
        TextScreen.AddCommand("hold", a => Press(a, true));
        TextScreen.AddCommand("release", a => Press(a, false));
        // where takes exactly one path. Any other count, or a path that is not found, returns the
        // usage text.
        TextScreen.AddCommand("where", a =>
        {
            var g = a.Length == 1 ? TextScreen.Find(a[0]) : null;
            return g == null ? "usage: where <object path>" : a[0] + " at " + g.transform.position;
        });
    }

    /// <summary>
    /// Needs exactly two paths. A missing object is reported by its path, and the target is checked
    /// first. The Collider must be on the second object, not on the target. An empty string means
    /// success.
    /// </summary>
    static string Touch(string[] args, System.Action<GameObject, Collider> send)
    {
        if (args.Length != 2) return "usage: <command> <object path> <other object path>";
        var target = TextScreen.Find(args[0]);
        var other = TextScreen.Find(args[1]);
        if (target == null || other == null) return "no object " + (target == null ? args[0] : args[1]);
        var collider = other.GetComponent<Collider>();
        if (collider == null) return args[1] + " has no Collider";
        send(target, collider);
        return "";
    }

    /// <summary>
    /// The speed is parsed with the invariant culture, so "120.5" works whatever the locale is. The
    /// gear is -1 when reversing, 0 when stopped, and otherwise 1 plus one per full 45 km/h, capped
    /// at 7: 100 gives 3, and 400 gives 9, capped to 7.
    /// </summary>
    static string Drive(string[] args)
    {
        var car = GameObject.Find("Formula");
        if (args.Length < 1 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float speed)) return "usage: drive <km/h> [rpm]";
        if (car == null) return "no car";
        var drivetrain = car.GetComponent<Drivetrain>();
        drivetrain.speedKmh = speed;
        drivetrain.gear = speed < 0 ? -1 : speed == 0 ? 0 : Mathf.Min(7, 1 + (int)(speed / 45));
        // An explicit second argument sets the rpm. Otherwise a stopped car gets 4000 and a moving
        // car gets 9000 + (speed % 45) × 200, so 100 km/h gives 11000. C#'s % keeps the sign, so
        // -20 gives 5000.
        drivetrain.rpm = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : speed == 0 ? 4000 : 9000 + speed % 45 * 200;
        return "";
    }

    /// <summary>
    /// Needs exactly one path to an object with a UIItemController, such as any button built by
    /// Pedal. The pointer handlers are called with a null event.
    /// </summary>
    static string Press(string[] args, bool down)
    {
        var g = args.Length == 1 ? TextScreen.Find(args[0]) : null;
        var item = g == null ? null : g.GetComponent<UIItemController>();
        if (item == null) return "usage: hold|release <path of a pedal button>";
        if (down) item.OnPointerDown(null); else item.OnPointerUp(null);
        return "";
    }
}
