/*
 * Drives the main menu through an Animator used as a state machine. Awake collects the content
 * screens. Start hands this object and those screens to the Animator's state behaviours and builds
 * the MenuScreen used for layout. Public methods turn button presses into Animator triggers and
 * parameters. The SkipAdvert bool links the multiplayer methods to ChangeContent: entering or
 * leaving multiplayer sets it, and the next content change then skips the interstitial ad and
 * clears the flag.
 */
using System.Collections.Generic;

using NordaVel.Adverts;
using NordaVel.Engine;

using UnityEngine;

using UnityEngine.UI;

public class MenuStateMachine : MonoBehaviour {
    protected Animator machine;

    protected MenuScreen screen;

    public Transform header;

    public Transform content;

    public Transform footer;

    public Button back;

    public Button accept;

    public GameObject socials;

    public GameObject trackButtons;

    public GameObject multiplayerButtons;

    public GameObject shopButtons;

    private List<GameObject> screens;

    private AdManager manager;

    private void Awake() {
        machine = GetComponent<Animator>();
        screens = new List<GameObject>();
        // Screens must be gathered here, before Start, because the GetScreen calls in Start search
        // this list.
        foreach (Transform child in content.transform) {
            screens.Add(child.gameObject);
        }
    }

    private void Start() {
        manager = Singleton<AdManager>.GetInstance();
        // GetBehaviours returns every instance of that state type in the controller, so each one
        // receives the same references.
        foreach (MenuScreenState behaviour in machine.GetBehaviours<MenuScreenState>()) {
            behaviour.menu = this;
        }
        foreach (RaceDifficultiesState behaviour in machine.GetBehaviours<RaceDifficultiesState>()) {
            behaviour.difficulties = this.GetScreen<DifficultyTilesBehaviour>();
        }
        foreach (TrackState behaviour in machine.GetBehaviours<TrackState>()) {
            behaviour.screen = this.GetScreen<TrackDetailBehaviour>();
        }
        foreach (LeaderboardsState behaviour in machine.GetBehaviours<LeaderboardsState>()) {
            behaviour.tracks = this.GetScreen<TracksBehaviour>();
            behaviour.leaderboard = this.GetScreen<LeaderboardBehaviour>();
        }
        foreach (TracksState behaviour in machine.GetBehaviours<TracksState>()) {
            behaviour.tracks = this.GetScreen<TracksBehaviour>();
        }
        screen = new MenuScreen(this.transform, header, content, footer);
    }

    private T GetScreen<T>() {
        return screens.Find(x => (null != x.GetComponent<T>())).GetComponent<T>();
    }

    public void SetProportions(float headerHeight, float footerHeight) {
        screen.layout(headerHeight, footerHeight);
    }

    public void ChangeContent(string changeTo) {
        // The flag is consumed once: if it is set, only this ad is skipped and the flag is reset;
        // otherwise an interstitial is shown before the screens switch.
        if (machine.GetBool("SkipAdvert")) {
            machine.SetBool("SkipAdvert", false);
        } else {
            manager.GetInterstitialAd(null).Show();
        }
        foreach (GameObject screen in screens) {
            screen.SetActive(screen.name == changeTo);
        }
    }

    public void ChangeScreen (string trigger) {
        machine.SetTrigger(trigger);
    }

    public void TrackDetail(int trackId) {
        machine.SetInteger("TrackID", trackId);
    }

    public void Tracks(uint difficultyId) {
        // Convert.ToInt32 throws OverflowException for ids above Int32.MaxValue instead of
        // wrapping.
        machine.SetInteger("DifficultyID", System.Convert.ToInt32(difficultyId));
    }

    public void EnterMultiplayer() {
        machine.SetBool("SkipAdvert", true);
        machine.SetTrigger("Multiplayer");
    }

    public void EnterMultiplayerLobby() {
        machine.SetBool("SkipAdvert", true);
        machine.SetTrigger("MultiplayerLobby");
    }

    public void ExitMultiplayer() {
        machine.SetBool("SkipAdvert", true);
        machine.SetTrigger("Back");
    }

    public void EnterShop() {
        machine.SetTrigger("Shop");
    }

    public void ActivateButtons(bool social, bool back, bool accept, bool trackButtons, bool multiplayerButtons, bool shopButtons) {
        this.socials.SetActive(social);
        this.back.gameObject.SetActive(back);
        this.accept.gameObject.SetActive(accept);
        this.trackButtons.gameObject.SetActive(trackButtons);
        this.multiplayerButtons.gameObject.SetActive(multiplayerButtons);
        this.shopButtons.gameObject.SetActive(shopButtons);
    }

    protected void Update() {
        // Escape fires Back without setting SkipAdvert, unlike ExitMultiplayer, so the next
        // content change can show an ad.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            machine.SetTrigger("Back");
        }
    }
}
