// The main menu's leaderboards and trophies: the Leaderboards screen (multiplayer points, a track's times; world and national tabs,
// more rows on scroll), the trophy showcase and positions popup beside the profile, the profile corner badge, the tutorial tooltips.
using System.Globalization;
using Formula;
using Formula.Tutorials;
using NordaVel;
using UnityEngine;
using UnityEngine.UI;
using Mode = UnityEngine.AnimatorConditionMode;

public static partial class Scenes
{
    /// <summary>
    /// Adds the Leaderboards screen with its four animator states and their transitions, the main
    /// menu's Leaderboards button with its tutorial, the profile corner badge and, last, the trophy
    /// cabinet. It reads parts.content, parts.mainButtons, parts.canvas, parts.controller and
    /// parts.player, which MainMenu fills in before calling this hook.
    /// </summary>
    static partial void MenuLeaderboards(MenuParts parts)
    {
        ColorsObject();
        // Registers the "scroll" command, handled by Scroll at the end of this file.
        TextScreen.AddCommand("scroll", Scroll);
        var machine = parts.machine;
        var board = Add<LeaderboardBehaviour>(parts.content, "Leaderboards");
        var go = board.gameObject;
        // The list component sits on the same object as the board and is handed to it as
        // leaderboardList further down.
        var lists = go.AddComponent<LeaderboardsListBehaviour>();
        lists.tracksList = GameData.Tracks;
        lists.track = "track";
        // board.machine is the canvas Animator. It is not the MenuStateMachine that the World and
        // National buttons below call.
        board.machine = parts.canvas.GetComponent<Animator>();
        board.title = Label(go, "Title");
        board.valueTitle = Label(go, "ValueTitle");
        // The names given to ChangeScreen here, GlobalLeaderboard and LocalLeaderboard, match the
        // trigger names of the tab transitions wired in the loop below.
        board.global = Button(go, "World", () => machine.ChangeScreen("GlobalLeaderboard"));
        board.local = Button(go, "National", () => machine.ChangeScreen("LocalLeaderboard"));
        board.scrollRect = Add<ScrollRect>(go, "Scroll");
        board.rows = Child(board.scrollRect.gameObject, "Rows");
        board.scrollRect.content = (RectTransform)board.rows.transform;
        // One row template serves the scrolling list and, below, the cache. It is deactivated so
        // the template object itself is not shown. The Player row is built separately on a child
        // of the board.
        board.rowPrefab = LeaderboardRow(GameObject.CreatePrefab("Row", typeof(RectTransform)));
        board.rowPrefab.gameObject.SetActive(false);
        board.player = LeaderboardRow(Child(go, "Player"));
        board.cache = Add<LeaderboardRowCacheBehaviour>(go, "Cache");
        board.cache.prefab = board.rowPrefab.gameObject;
        // The cache gets the same template as rowPrefab and a capacity of 20 rows.
        board.cache.capacity = 20;
        board.leaderboardList = lists;
        board.nationalitiesList = GameData.Nationalities;
        board.tracksList = GameData.Tracks;
        board.titlePrefix = "Leaderboard";
        board.loadingAnimation = Label(go, "Loading", "Loading...").gameObject;

        // Points boards from the menu's Leaderboards button, a track's boards from its detail (TrackDetailBehaviour sets TrackLeaderboard).
        var c = parts.controller;
        // The two points boards set a title and a POINTS value column. The two track boards set
        // only the TIME column title here.
        c.AddState("GlobalLeaderboard").Add<GlobalLeaderboardState>(s => { s.backButton = true; s.title = "Multiplayer"; s.valueTitle = "POINTS"; });
        c.AddState("LocalLeaderboard").Add<LocalLeaderboardState>(s => { s.backButton = true; s.title = "Multiplayer"; s.valueTitle = "POINTS"; });
        c.AddState("GlobalTrackLeaderboard").Add<GlobalTrackLeaderboardState>(s => { s.backButton = true; s.valueTitle = "TIME"; });
        c.AddState("LocalTrackLeaderboard").Add<LocalTrackLeaderboardState>(s => { s.backButton = true; s.valueTitle = "TIME"; });
        c.AddTransition("MainMenu", "GlobalLeaderboard").When(Mode.Trigger, "Leaderboards");
        // A track's world board opens from the Track state when the TrackLeaderboard parameter
        // passes the Greater condition, not on a trigger.
        c.AddTransition("Track", "GlobalTrackLeaderboard").When(Mode.Greater, "TrackLeaderboard");
        // Each tuple wires one world/national pair the same way: the tabs switch between the two
        // boards, and Back from either returns to where the pair was opened. So Back on the
        // national track board goes to Track, not to the world track board.
        foreach (var (world, national, back) in new[] { ("GlobalLeaderboard", "LocalLeaderboard", "MainMenu"), ("GlobalTrackLeaderboard", "LocalTrackLeaderboard", "Track") })
        {
            c.AddTransition(world, national).When(Mode.Trigger, "LocalLeaderboard");
            c.AddTransition(national, world).When(Mode.Trigger, "GlobalLeaderboard");
            c.AddTransition(world, back).When(Mode.Trigger, "Back");
            c.AddTransition(national, back).When(Mode.Trigger, "Back");
        }

        // One inactive tooltip template is shared by the Leaderboards button tutorial here and by
        // the trophies positions tutorial built in Trophies.
        var tooltip = GameObject.CreatePrefab("Tooltip", typeof(RectTransform), typeof(Animator));
        tooltip.SetActive(false);
        Serialized(tooltip.AddComponent<TooltipBehaviour>(), "text", Label(tooltip, "Text"));
        // The "Leaderboards" name passed here matches the trigger of the MainMenu to
        // GlobalLeaderboard transition above.
        var open = Button(parts.mainButtons, "Leaderboards", () => machine.ChangeScreen("Leaderboards"));
        var boardTutorial = open.gameObject.AddComponent<LeaderboardTutorialBehaviour>();
        boardTutorial.tooltipPrefab = tooltip.GetComponent<TooltipBehaviour>();
        boardTutorial.player = parts.player;
        boardTutorial.leaderboardButton = open;
        boardTutorial.text = "See the best players here!";

        // Find("Profile") relies on the Profile button that MenuScreens adds to mainButtons
        // earlier in MainMenu. If this ran first, Find would return null and .gameObject would
        // throw.
        var corner = parts.mainButtons.transform.Find("Profile").gameObject.AddComponent<ProfileCorner>();
        Serialized(corner, "newCorner", Label(corner.gameObject, "New", "NEW").gameObject);
        Serialized(corner, "pendings", Label(Child(corner.gameObject, "Pendings"), "Count"));
        // This finds the Pendings child created on the line above, so the corner gets both that
        // object and its Count label.
        Serialized(corner, "pendingsCorner", corner.transform.Find("Pendings").gameObject);
        // Formatting 3 with "+{0}" gives "+3".
        Serialized(corner, "format", "+{0}");

        Trophies(parts, tooltip.GetComponent<TooltipBehaviour>());
    }

    /// <summary>The trophy cabinet: a second "Profile" content panel, shown with the profile screen (inactive until then, so the
    /// showcase reports the pending trophies seen only when it is looked at); the positions button and its popup.</summary>
    static void Trophies(MenuParts parts, TooltipBehaviour tooltip)
    {
        var panel = Child(parts.content, "Profile", false);
        var showCase = Child(panel, "ShowCase");
        var seen = showCase.AddComponent<ServerTrophiesSeenBehaviour>();
        var cabinet = showCase.AddComponent<ShowCaseBehaviour>();
        // Each tier gets an Animator child named with a capital first letter, bronze to Bronze.
        // Its item is stored in the cabinet field named tier plus "Trophy", such as bronzeTrophy.
        foreach (var tier in new[] { "bronze", "silver", "gold", "platinum" })
        {
            var item = Add<Animator>(showCase, char.ToUpper(tier[0]) + tier.Substring(1));
            // Each tier has its own controller. Idle moves to Apply when Pending passes the
            // Greater condition; Apply raises ApplyPending at 0.5 and returns to Idle when Pending
            // passes the Equals condition.
            var controller = new AnimatorController();
            controller.AddState("Idle");
            controller.AddState("Apply").Event("ApplyPending", 0.5f);
            controller.AddTransition("Idle", "Apply").When(Mode.Greater, "Pending");
            controller.AddTransition("Apply", "Idle").When(Mode.Equals, "Pending");
            item.runtimeAnimatorController = controller;
            var behaviour = item.gameObject.AddComponent<ShowCaseItemBehaviour>();
            Serialized(behaviour, "timesEarned", Rolling(item.gameObject, "Count"));
            Serialized(behaviour, "animator", item);
            Serialized(cabinet, tier + "Trophy", behaviour);
        }
        Serialized(cabinet, "server", seen);
        Serialized(cabinet, "loading", Label(showCase, "Loading", "Loading...").gameObject);
        // Finds the label created on the line above, on the showcase object that also carries the
        // cabinet, and hides it at start.
        cabinet.transform.Find("Loading").gameObject.SetActive(false);

        // The chained assignment stores the popup in parts.popups.trophiesPositions and also keeps
        // it in a local for building its children.
        var popup = parts.popups.trophiesPositions = Add<TrophiesPositionsPopupBehaviour>(parts.popups.gameObject, "TrophiesPositions", false);
        Label(popup.gameObject, "Title", "Your trophies place you");
        popup.worldRank = Label(popup.gameObject, "World");
        popup.nationalRank = Label(popup.gameObject, "National");
        // Close and Accept get no listener here; Decline closes the popup through the popups
        // container.
        popup.close = Button(popup.gameObject, "Close");
        popup.decline = Button(popup.gameObject, "Decline", parts.popups.CloseTrophiesPositions);
        popup.accept = Button(popup.gameObject, "Accept");

        var positions = Button(panel, "Positions");
        var button = positions.gameObject.AddComponent<TrophiesButtonBehaviour>();
        // Clicks go to TrophiesButtonBehaviour, which is given the popups container and its own
        // loading label; that label starts hidden.
        positions.onClick.AddPersistentListener(button.OnClick);
        Serialized(button, "popups", parts.popups);
        Serialized(button, "loadingAnimation", Label(positions.gameObject, "Loading", "Loading...").gameObject);
        positions.transform.Find("Loading").gameObject.SetActive(false);
        var tutorial = positions.gameObject.AddComponent<TrophiesPositionsTutorialBehaviour>();
        tutorial.tooltipPrefab = tooltip;
        tutorial.player = parts.player;
        tutorial.trophiesButton = positions;
        tutorial.text = "Where do your trophies place you?";
    }

    /// <summary>
    /// Handler of the "scroll" text command. It takes a scroll view path and a number, sets the
    /// view's verticalNormalizedPosition, where 0 is the bottom and 1 the top, and returns an empty
    /// string; on bad input it returns the usage text instead.
    /// </summary>
    static string Scroll(string[] args)
    {
        // With any argument count other than two, scroll stays null, so the || on the next line
        // short-circuits before args[1] is read. A path whose object has no ScrollRect also yields
        // null.
        var scroll = args.Length == 2 ? TextScreen.Find(args[0])?.GetComponent<ScrollRect>() : null;
        // Parsing with InvariantCulture makes "0.5" read the same under every device locale. For
        // example, a valid path with "0.5" puts the view halfway between bottom and top.
        if (scroll == null || !float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return "usage: scroll <scroll view path> <0 (bottom) .. 1 (top)>";
        scroll.verticalNormalizedPosition = y;
        return "";
    }
}
