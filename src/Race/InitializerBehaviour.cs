/*
 * Builds and wires the race scene when it loads. Awake creates the race and rewards objects under
 * this object and links them with the end race parts and the player. It also shares one
 * GameProgress, picks the false start behaviour, and either starts the advert wait or spawns the
 * race tutorial. Start logs the screen, applies the current options and sets session flags, using
 * the singletons cached in Awake.
 */
namespace Race {
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using Formula;
    using Tracking;
    using NordaVel.Adverts;
    using NordaVel;
    using NordaVel.Engine;

    public class InitializerBehaviour : MonoBehaviour {
        public GameObject racePrefab;
        public GameObject rewardsPrefab;

        public TracksListBehaviour tracksList;
        public PlayerBehaviour player;

        public EndRaceManager endRace;
        public RewardsListBehaviour rewardsList;
        public EndRaceInterfaceBehaviour endRaceInterface;
        public RaceTutorialBehaviour raceTutorial;
        public ShadowsSetting shadows;

        [Header("False Start")]
        public FalseStartTutorial falseStartTutorial;
        public FalseStartRestart falseStartRestart;

        private Analytics analytics;
        private MultiplayerGameState multiplayer;
        private AdManager adverts;
        private Session session;
        void Awake() {
            GameObject raceInstance = (GameObject)Instantiate(racePrefab);
            RaceBehaviour raceBehaviour = raceInstance.GetComponent<RaceBehaviour>();
            raceBehaviour.tracksList = tracksList;
            // Parenting makes the race object get destroyed along with this object.
            raceInstance.transform.parent = transform;
            raceInstance.SetActive(true);

            GameObject rewardsInstance = (GameObject)Instantiate(rewardsPrefab);
            RewardsSystemBehaviour rewards = rewardsInstance.GetComponent<RewardsSystemBehaviour>();
            rewards.player = player;
            rewards.race = raceBehaviour;
            rewards.endRace = endRace;
            rewards.rewards = rewardsList;
            rewardsInstance.transform.parent = transform;
            rewardsInstance.SetActive(true);

            // OnDestroy removes this handler again; without that, the settings would keep calling
            // into a destroyed initializer.
            GameSettings.settings.Options.OnOptionsApply += this.OnPauseMenuOptionsApply;
            
            AudioListener.volume = GameSettings.settings.Options.volume;
            
            endRaceInterface.race = raceBehaviour;
            endRaceInterface.rewardsList = rewardsList;
            endRaceInterface.endRace = endRace;

            analytics = GetComponent<AnalyticsInitializer>().analytics;
            // The end race manager and, when it is spawned, the race tutorial share this one
            // GameProgress.
            GameProgress progress = new GameProgress(new PlayerPreferences(), analytics);

            endRace.analytics = analytics;
            endRace.race = raceBehaviour;
            endRace.rewardsSystem = rewards;
            endRace.progress = progress;
            endRace.player = player;

            bool isStartTut = player.tutorial.FalseStart();
            // Exactly one of the two is enabled: the restart behaviour when FalseStart() returns
            // true, otherwise the tutorial.
            this.falseStartTutorial.enabled = !isStartTut;
            this.falseStartRestart.enabled  = isStartTut;

            player.Persist();
            
            // Ads
            this.adverts = Singleton<AdManager>.GetInstance();
            
            // When FirstLap() returns true, adverts start waiting; otherwise a copy of the race
            // tutorial is spawned with the shared progress.
            if (player.tutorial.FirstLap()) {
                this.adverts.StartWaiting();
            } else {
                GameObject tutorial = Object.Instantiate(this.raceTutorial.gameObject);
                RaceTutorialBehaviour tutorialBehaviour = tutorial.GetComponent<RaceTutorialBehaviour>();
                tutorialBehaviour.SetGameProgress(progress);
            }
            
            this.multiplayer = Singleton<MultiplayerGameState>.GetInstance();
            this.session = Session.GetInstance();
        }

        private void Start() {
            string screenId = SceneManager.GetActiveScene().name;

            // A loaded multiplayer track adds the -mp suffix to the logged screen name and skips
            // the advert wait.
            if (multiplayer.IsTrackLoaded()) {
                screenId += "-mp";
                this.adverts.SkipWaiting();
            }

            analytics.LogScreen(screenId);

            // Applied once at start so shadows and steering match the saved options before any
            // change is made.
            this.OnPauseMenuOptionsApply();
            
            this.session.SetSingleplayerWin(false);
            this.session.SetSpecialOfferGameTime(true);
        }
        
        private void OnDestroy() {
            GameSettings.settings.Options.OnOptionsApply -= this.OnPauseMenuOptionsApply;
        }
        
        private void OnPauseMenuOptionsApply() {
             this.shadows.ApplyShadowsSetting();
            
            // The object is looked up by name on every call, so a scene without a Formula object
            // that carries a UICarController fails here.
            UICarController controller = GameObject.Find("Formula").GetComponent<UICarController>();
            controller.SteerSensitivity = SteeringSensitivity.compute(GameSettings.settings.Options.sensitivity);
        }
    }
}
