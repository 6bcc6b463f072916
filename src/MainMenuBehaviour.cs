/*
 * Runs the main menu. On Start it logs a mainMenu progress event through the analytics tracker and
 * applies the game settings. It shows achievements behind an interstitial ad when the player's
 * achievements flag is set. When Escape is pressed, it asks for confirmation before quitting.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using NordaVel.Adverts;
using NordaVel.Engine;

/**
 * Main Menu 
**/
public class MainMenuBehaviour : BaseBehaviour
{
    public Button achievementsButton;
    public PlayerBehaviour player;
    public PopupsBehaviour popups;
    public LoaderBehaviour loader;
    private AdManager manager;

    [SerializeField]
    protected Tracking.AnalyticsInitializer tracker;
    protected GameProgress progress;

    [SerializeField]
    private UnityEvent achievementsUnavailable;

    /**
     * Setup dependencies.
    **/
    protected override void Awake()
    {
        manager = Singleton<AdManager>.GetInstance();
        base.Awake();
    }

    protected override void CheckDependencies()
    {
        base.CheckDependencies();

        IsAssigned(achievementsButton);
        IsAssigned(player);
        IsAssigned(tracker);
        IsAssigned(manager);
    }

    /**
     * Start.
    **/
    public void Start()
    {
        new GameProgress(new PlayerPreferences(), tracker.analytics).Log("mainMenu");

        GameSettings.settings.ApplyOptions();
    }

    /**
     * Open achievements
    **/
    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public void ShowAchievementsAfterAd()
    {
        if (player.achievements)
        {
            // ShowAchievements runs as the ad's callback, once the ad is done.
            manager.GetInterstitialAd(ShowAchievements).Show();
        }
        else
        {
            // Without the achievements flag, listeners of achievementsUnavailable handle the
            // feedback and no ad is shown.
            achievementsUnavailable.Invoke();
        }
    }

    /**
     * Listen to keyboard input for quiting the game.
    **/
    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Confirming calls loader.Quit; the empty delegate makes cancel do nothing here.
            popups.OpenConfirm("Do you want to quit the game?", loader.Quit, delegate{});
        }
    }
}
