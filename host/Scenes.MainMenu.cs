// The "mainMenu" scene: the menu state machine and its screens, header bar, options, profile, start-up popups, adverts, loader.
using System;
using System.Globalization;
using NordaVel;
using NordaVel.Adverts;
using Tracking;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>What the main menu is built from; the other areas' hooks add their screens, states and buttons to it.</summary>
public class MenuParts
{
    /// <summary>
    /// These fields are filled in as MainMenu runs: canvas there, header in MenuHeader, footer and
    /// its four button groups in MenuFooter, content and mainButtons in MenuScreens. The area hooks
    /// read them afterwards.
    /// </summary>
    public GameObject canvas, header, content, footer, mainButtons, socials, trackButtons, multiplayerButtons, shopButtons;
    public MenuStateMachine machine;
    public AnimatorController controller;
    public PlayerBehaviour player;
    public PopupsBehaviour popups;
    public AdManager adverts;
    public LoaderBehaviour loader;
    public AnalyticsInitializer tracker;
    /// <summary>
    /// Tile templates set by RaceScreen.
    /// </summary>
    public GameObject tile, lockedTile;

    /// <summary>A screen's state: entered on <paramref name="trigger"/> (from any state when the parent is the main menu), left on "Back".</summary>
    public AnimatorState Screen<T>(string state, string trigger, string parent = "MainMenu", Action<T> init = null) where T : StateMachineBehaviour
    {
        // AddState(state).Add(init) attaches a T behaviour to the new state and hands init,
        // possibly null, on to it.
        var added = controller.AddState(state).Add(init);
        // For example, Screen<ProfileState>("Profile", "Profile") adds an any-state transition on
        // the Profile trigger and a Profile to MainMenu transition on Back. The multiplayer lobby
        // passes the parent "Multiplayer", so it is entered only from that state and Back returns
        // there.
        controller.AddTransition(parent == "MainMenu" ? null : parent, state).When(AnimatorConditionMode.Trigger, trigger);
        controller.AddTransition(state, parent).When(AnimatorConditionMode.Trigger, "Back");
        return added;
    }
}

public static partial class Scenes
{
    /// <summary>
    /// These partial methods return void and have no access modifier, so C# removes any call to one
    /// that has no implementing declaration.
    /// </summary>
    static partial void MenuTracks(MenuParts parts);
    static partial void MenuLeaderboards(MenuParts parts);
    static partial void MenuEconomy(MenuParts parts);
    static partial void MenuMultiplayer(MenuParts parts);
    static partial void MenuCustomizer(MenuParts parts);

    static partial void MainMenu()
    {
        // The controller is created first because every builder below adds states to it. It is
        // assigned to the Animator only at the end.
        var parts = new MenuParts { controller = new AnimatorController() };
        var ads = Root("AdManager");
        var provider = ads.AddComponent<AdMobProvider>();
        provider.interstitial = ads.AddComponent<AdMobInterstitial>();
        provider.rewardedVideo = ads.AddComponent<AdMobRewardedVideo>();
        parts.adverts = ads.AddComponent<AdManager>();
        parts.adverts.interstitialTimeout = 30f;
        // A NullInterstitial is wired into the AdManager alongside the AdMob provider's
        // interstitial and rewarded video.
        Serialized(parts.adverts, "nullInterstitial", ads.AddComponent<NullInterstitial>());

        // The services object holds the player, analytics, loader, ghost decoder and track loader;
        // MenuPopups later adds the popup controllers to it.
        var services = Root("MenuServices");
        parts.player = services.AddComponent<PlayerBehaviour>();
        parts.player.tracksList = GameData.Tracks;
        parts.player.nationalities = GameData.Nationalities;
        parts.tracker = services.AddComponent<AnalyticsInitializer>();
        parts.loader = services.AddComponent<LoaderBehaviour>();
        services.AddComponent<GhostDecoderBehaviour>();
        Serialized(services.AddComponent<TrackLoaderBehaviour>(), "percentsForScene", 0.7f);

        var canvas = parts.canvas = Root("Menu");
        canvas.AddComponent<Canvas>();
        var animator = canvas.AddComponent<Animator>();
        var machine = parts.machine = canvas.AddComponent<MenuStateMachine>();
        var music = canvas.AddComponent<ScreenMusicBehaviour>();
        music.speaker = canvas.AddComponent<AudioSource>();
        music.music = new AudioClip { name = "menu-music" };
        // The order of the builders matters. MenuFooter sets machine.accept and parts.socials,
        // which MenuScreens uses through OptionsScreen and the achievements button. parts.popups
        // must also exist before MenuScreens hands it to MainMenuBehaviour. If the footer were
        // built later, those reads would hit null.
        parts.popups = PopupsContainer(canvas);
        MenuHeader(parts);
        MenuFooter(parts);
        MenuScreens(parts);
        MenuPopups(parts, services);
        parts.loader.loadingScreen = LoadingScreen(canvas);

        // The area hooks come last, after content, mainButtons and the footer groups exist.
        // MenuLeaderboards, for example, looks up the Profile button inside mainButtons.
        MenuTracks(parts);
        MenuLeaderboards(parts);
        MenuEconomy(parts);
        MenuMultiplayer(parts);
        MenuCustomizer(parts);
        // Assigned only now, after every hook has added its states and transitions.
        animator.runtimeAnimatorController = parts.controller;
        TextScreen.AddCommand("slide", args => Slide(args));
    }

    static void MenuHeader(MenuParts parts)
    {
        var header = parts.header = Child(parts.canvas, "Header");
        var bar = header.AddComponent<PlayerHeaderBarBehaviour>();
        bar.player = parts.player;
        bar.flag = Add<Image>(header, "Flag");
        bar.nickname = Label(header, "Nickname");
        bar.trophies = Label(header, "Trophies");
        bar.currency = Label(header, "Coins");
        bar.fuel = Label(header, "Fuel");
        bar.points = Label(header, "Points");
        // MenuStateMachine gets the header transform, as it gets the footer and content transforms
        // in the next two builders.
        parts.machine.header = header.transform;
    }

    static void MenuFooter(MenuParts parts)
    {
        var footer = parts.footer = Child(parts.canvas, "Footer");
        var machine = parts.machine;
        machine.footer = footer.transform;
        // "Back" is also the trigger on every screen's return transition, made by MenuParts.Screen
        // and by the leaderboard loop.
        machine.back = Button(footer, "Back", () => machine.ChangeScreen("Back"));
        // Accept gets its listeners in OptionsScreen.
        machine.accept = Button(footer, "Accept");
        // Each group is stored both on the machine and in parts, so the area hooks can add buttons
        // to it.
        machine.socials = parts.socials = Child(footer, "Socials");
        machine.trackButtons = parts.trackButtons = Child(footer, "TrackButtons");
        machine.multiplayerButtons = parts.multiplayerButtons = Child(footer, "MultiplayerButtons");
        machine.shopButtons = parts.shopButtons = Child(footer, "ShopButtons");
    }

    static void MenuScreens(MenuParts parts)
    {
        var content = parts.content = Child(parts.canvas, "Content");
        var machine = parts.machine;
        machine.content = content.transform;
        var c = parts.controller;
        // The MainMenu state carries two behaviours, chained from the state.
        c.AddState("MainMenu").Add<MainMenuState>(s => s.socialButtons = true).Add<PlayStateBehaviour>();
        // Back on the main menu enters QuitPrompt. Back inside QuitPrompt re-enters QuitPrompt
        // itself, not the main menu.
        c.AddState("QuitPrompt");
        c.AddTransition("MainMenu", "QuitPrompt").When(AnimatorConditionMode.Trigger, "Back");
        c.AddTransition("QuitPrompt", "QuitPrompt").When(AnimatorConditionMode.Trigger, "Back");

        var main = parts.mainButtons = Child(content, "MainMenu");
        var menu = main.AddComponent<MainMenuBehaviour>();
        menu.player = parts.player;
        menu.popups = parts.popups;
        menu.loader = parts.loader;
        Serialized(menu, "tracker", parts.tracker);
        // Each button's name is also the trigger passed to ChangeScreen, matching the Screen calls
        // for Race, Options, Profile and Credits. Since C# 5 each foreach iteration has its own
        // screen variable, so every lambda keeps its own name.
        foreach (var screen in new[] { "Race", "Profile", "Options", "Credits" })
        {
            Button(main, screen, () => machine.ChangeScreen(screen));
        }
        // Achievements goes into the footer's socials group, which MenuFooter has already built.
        menu.achievementsButton = Button(parts.socials, "Achievements", menu.ShowAchievementsAfterAd);
        // The popup starts inactive. It is opened through the UnityEvent built below, which is
        // serialized into the menu as achievementsUnavailable.
        var unavailable = Add<BasePopupBehaviour>(parts.canvas, "AchievementsUnavailable", false);
        Label(unavailable.gameObject, "Message", "Sign in to Google Play to see the achievements.");
        Button(unavailable.gameObject, "Close", unavailable.Close);
        var unavailableEvent = new UnityEvent();
        unavailableEvent.AddPersistentListener(unavailable.Open);
        Serialized(menu, "achievementsUnavailable", unavailableEvent);

        RaceScreen(parts);
        OptionsScreen(parts);
        // This ProfileBehaviour is the content child named Profile; Trophies later adds a second
        // content child with the same name.
        var profile = Add<ProfileBehaviour>(content, "Profile");
        profile.player = parts.player;
        profile.tracksList = GameData.Tracks;
        profile.nickname = Label(profile.gameObject, "Nickname");
        profile.nationality = Label(profile.gameObject, "Nationality");
        profile.nationalRank = Label(profile.gameObject, "NationalRank");
        profile.worldRank = Label(profile.gameObject, "WorldRank");
        profile.points = Label(profile.gameObject, "Points");
        profile.maxPoints = Label(profile.gameObject, "MaxPoints");
        profile.resetProfile = Button(profile.gameObject, "Reset", profile.Reset);
        // init is passed by name because the parent argument keeps its MainMenu default.
        parts.Screen<ProfileState>("Profile", "Profile", init: s => s.backButton = true);
        Label(Child(content, "Credits"), "Text", "Thanks for playing!");
        parts.Screen<CreditsState>("Credits", "Credits", init: s => s.backButton = true);
    }

    static void RaceScreen(MenuParts parts)
    {
        // Both templates are created with the Image and Button components listed in the call. The
        // locked tile's GetComponent calls below fetch those components.
        parts.tile = GameObject.CreatePrefab("Tile", typeof(RectTransform), typeof(Image), typeof(Button));
        parts.tile.AddComponent<TileBehaviour>().tileName = Label(parts.tile, "Name");
        parts.lockedTile = GameObject.CreatePrefab("LockedTile", typeof(RectTransform), typeof(Image), typeof(Button));
        var locked = parts.lockedTile.AddComponent<LockedTileBehaviour>();
        Serialized(locked, "requirement", Label(parts.lockedTile, "Requirement"));
        Serialized(locked, "button", parts.lockedTile.GetComponent<Button>());
        Serialized(locked, "image", parts.lockedTile.GetComponent<Image>());
        // Clicks on the locked tile go to its HandleClick.
        parts.lockedTile.GetComponent<Button>().onClick.AddPersistentListener(locked.HandleClick);

        // DifficultyTilesBehaviour gets both templates, the player, the state machine and its
        // Tiles container.
        var tiles = Add<DifficultyTilesBehaviour>(parts.content, "Race");
        tiles.difficulties = GameData.Difficulties;
        tiles.player = parts.player;
        tiles.machine = parts.machine;
        tiles.tile = parts.tile;
        tiles.lockedTile = parts.lockedTile;
        tiles.container = Child(tiles.gameObject, "Tiles");
        parts.Screen<RaceDifficultiesState>("Race", "Race", init: s => s.backButton = true);
    }

    /// <summary>The options panel, in the menu and in the pause menu: graphics, sound, controls, camera tilt, speed unit, sensitivity.</summary>
    static OptionsBehaviour OptionsPanel(GameObject parent, bool active)
    {
        // active is passed through to Add; the menu's Options screen passes true.
        var options = Add<OptionsBehaviour>(parent, "Options", active);
        var tabs = Add<TabsBehaviour>(options.gameObject, "Tabs");
        var pane = Child(options.gameObject, "Settings");
        // There is one tab and one pane; the tab's button switches to index 0, the only pane.
        tabs.panes = new[] { pane };
        tabs.tabs = new[] { Button(tabs.gameObject, "Settings", () => tabs.ChangeTab(0)) };
        Label(tabs.tabs[0].gameObject, "Label", "Settings");
        // Each pair is a label and the value stored with it, kept in the order given (see Select).
        Select<AntialiasingOptionBehaviour>(pane, "Antialiasing", ("Off", 0), ("Low", 2), ("Medium", 4), ("High", 8));
        Select<TexturesOptionBehaviour>(pane, "Textures", ("Full", 0), ("Half", 1), ("Quarter", 2));
        Select<ShadowsOptionBehaviour>(pane, "Shadows", ("Off", 0), ("On", 1));
        Select<LevelOfDetailsOptionBehaviour>(pane, "Details", ("Low", 0), ("High", 1));
        var sound = Add<SoundOptionBehaviour>(pane, "Sound");
        // The slider's value v is ignored; each change calls UpdateSoundLevel, which reads the
        // setting itself.
        Add<Slider>(sound.gameObject, "Volume").onValueChanged.AddPersistentListener(v => sound.UpdateSoundLevel());
        Select<ControlsSchemeBehaviour>(pane, "Controls", ("Tilt", 0), ("Touch", 1));
        Select<CameraTiltOptionBehaviour>(pane, "CameraTilt", ("Off", 0), ("On", 1));
        Select<SpeedUnityOptionBehaviour>(pane, "SpeedUnit", ("km/h", 0), ("mph", 1));
        var sensitivity = Add<SensitivityOptionBehaviour>(pane, "Sensitivity");
        var steps = Add<IncrementalSelectBehaviour>(sensitivity.gameObject, "Select");
        Serialized(sensitivity, "slider", steps);
        Serialized(steps, "textValue", Label(steps.gameObject, "Value"));
        Serialized(steps, "prev", Button(steps.gameObject, "Prev", steps.PrevValue));
        Serialized(steps, "next", Button(steps.gameObject, "Next", steps.NextValue));
        // The steps component gets a maximum of 100 and an increment of 10 as sbyte values, and
        // shows its value with "{0:0.0}", one decimal place.
        Serialized(steps, "maximalValue", (sbyte)100);
        Serialized(steps, "increment", (sbyte)10);
        Serialized(steps, "format", "{0:0.0}");
        // The event object is created here so the listener on the next line has an event to attach
        // to.
        steps.OnValueChange = new SensitivityChange();
        steps.OnValueChange.AddPersistentListener(v => sensitivity.UpdateSensitivity());
        return options;
    }

    static void OptionsScreen(MenuParts parts)
    {
        var options = OptionsPanel(parts.content, true);
        var machine = parts.machine;
        // The shared footer Accept button saves the options, then changes to Back; Save is added
        // first. Any screen whose state sets acceptButton shows this same button with these
        // listeners.
        machine.accept.onClick.AddPersistentListener(options.Save);
        machine.accept.onClick.AddPersistentListener(() => machine.ChangeScreen("Back"));
        parts.Screen<OptionsState>("Options", "Options", init: s => { s.backButton = true; s.acceptButton = true; });
    }

    /// <summary>
    /// Builds one option row: a T component named name, with a HorizontalSelectBehaviour child
    /// whose Prev and Next buttons step through the values.
    /// </summary>
    static void Select<T>(GameObject pane, string name, params (string label, int value)[] values) where T : Component
    {
        var option = Add<T>(pane, name).gameObject;
        var select = Add<HorizontalSelectBehaviour>(option, "Select");
        // For example, Shadows' ("Off", 0) and ("On", 1) become two HorizontalSelectValue entries,
        // in that order.
        select.labelsByValues = Array.ConvertAll(values, v => new HorizontalSelectValue { label = v.label, value = v.value });
        select.label = Label(select.gameObject, "Value");
        select.prev = Button(select.gameObject, "Prev", select.Prev);
        select.next = Button(select.gameObject, "Next", select.Next);
    }

    static void MenuPopups(MenuParts parts, GameObject services)
    {
        var canvas = parts.canvas;
        // The settings popup starts inactive; its message format holds a single {0} placeholder.
        var settings = Add<InitializedSettingsPopup>(canvas, "SettingsInitialized", false);
        Serialized(settings, "message", Label(settings.gameObject, "Message"));
        Serialized(settings, "format", "Graphics were set to {0} quality for smooth racing. You can change them in the options.");
        Button(settings.gameObject, "Ok", settings.Close);
        var performance = services.AddComponent<PerformanceSettingsBehaviour>();
        // 40 and 55 are handed to PerformanceSettingsBehaviour together with the settings popup it
        // can show.
        Serialized(performance, "defaultSettingsFps", 40);
        Serialized(performance, "highSettingsFps", 55);
        Serialized(performance, "popup", settings);

        var bonus = Add<DailyBonusPopup>(canvas, "DailyBonus", false);
        Label(bonus.gameObject, "Title", "Daily bonus");
        // Five day panels, named Day 1 to Day 5 from the 0-based index.
        var days = new DailyBonusDay[5];
        for (int i = 0; i < days.Length; i++)
        {
            var day = days[i] = Add<DailyBonusDay>(bonus.gameObject, "Day " + (i + 1));
            // Each field name also names its child with a capital first letter, border to Border.
            foreach (var image in new[] { "border", "background", "image", "header", "footer" })
                Serialized(day, image, Add<Image>(day.gameObject, char.ToUpper(image[0]) + image.Substring(1)));
            Serialized(day, "title", Label(day.gameObject, "Title"));
            Serialized(day, "icon", Add<Shadow>(day.gameObject, "Icon"));
            Serialized(day, "coins", Add<Shadow>(day.gameObject, "CoinsIcon"));
            Serialized(day, "reward", Label(day.gameObject, "Reward"));
        }
        Serialized(bonus, "days", days);
        // There are three styles: past days use black and white, today uses the colour (1, 0.8, 0)
        // with the text Today and a black shadow, and next days use white.
        Serialized(bonus, "pastDayStyle", new DailyBonusStyle { border = Color.black, header = Color.black, title = Color.white, footer = Color.black });
        Serialized(bonus, "todayStyle", new DailyBonusStyle { border = new Color(1, 0.8f, 0, 1), header = new Color(1, 0.8f, 0, 1), title = Color.black, text = "Today", footer = new Color(1, 0.8f, 0, 1), shadow = Color.black });
        Serialized(bonus, "nextDayStyle", new DailyBonusStyle { border = Color.white, header = Color.white, title = Color.black, footer = Color.white });
        Button(bonus.gameObject, "Collect", bonus.Close);
        var showBonus = services.AddComponent<ShowDailyBonusBehaviour>();
        Serialized(showBonus, "popup", bonus);
        Serialized(showBonus, "player", parts.player);
        Serialized(showBonus, "rewardDelay", 1f);

        // PopupQueue is given the performance and daily bonus behaviours.
        var queue = services.AddComponent<PopupQueue>();
        Serialized(queue, "performance", performance);
        Serialized(queue, "dailyBonus", showBonus);

        var rate = Add<RateOurGamePopupBehaviour>(canvas, "RateOurGame", false);
        Label(rate.gameObject, "Message", "Do you enjoy the game? Please rate it!");
        Button(rate.gameObject, "RateNow", rate.HandleRateNowButton);
        Button(rate.gameObject, "Later", rate.HandleRateLaterButton);
        var rateGame = services.AddComponent<RateOurGameBehaviour>();
        Serialized(rateGame, "popup", rate);
        // These limits are counted in seconds. newPlayerLimit is 3 × 24 × 3600 = 259200, three
        // days; timeLimit below is 24 × 3600 = 86400, one day. The u suffix keeps both uint.
        Serialized(rateGame, "newPlayerLimit", 3u * 24 * 3600);
        Serialized(rateGame, "multiplayerWinsLimit", (byte)3);
        Serialized(rateGame, "timeLimit", 24u * 3600);
    }

    /// <summary>The full-screen loading screen (hidden) with its progress and hint.</summary>
    public static GameObject LoadingScreen(GameObject parent)
    {
        // The loading screen starts inactive; MainMenu hands the returned object to the loader.
        var screen = Add<LoadingScreenBehaviour>(parent, "LoadingScreen", false);
        screen.progressMeter = Child(screen.gameObject, "Progress");
        screen.progressCounter = Label(screen.gameObject, "Percent").gameObject;
        screen.hint = Label(screen.gameObject, "Hint").gameObject;
        return screen.gameObject;
    }

    static string Slide(string[] args)
    {
        // Same pattern as Scroll: any argument count but two, or a path without a Slider, gives
        // null and the usage text, and args[1] is never read then.
        var slider = args.Length == 2 ? TextScreen.Find(args[0])?.GetComponent<Slider>() : null;
        // Parsing with InvariantCulture makes "0.5" read the same under any locale; the parsed
        // value is written straight to slider.value.
        if (slider == null || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) return "usage: slide <slider path> <value>";
        slider.value = value;
        return "";
    }
}
