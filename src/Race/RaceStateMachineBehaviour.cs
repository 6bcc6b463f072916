/*
 * Drives the race screens through an Animator used as a state machine. Named triggers move between
 * states, and the state behaviours attached to the Animator call back into this component to
 * pause, resume or end races and to lay out menu screens. At startup the current track is found
 * from the active scene name and passed to the Animator and to the leaderboard states. Some
 * triggers show an interstitial ad before they fire. Screen-layout calls are forwarded to
 * whichever menu screen was last chosen with SetMenuScreen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using NordaVel;
using NordaVel.Engine;
using NordaVel.Adverts;

namespace Race
{
	public class RaceStateMachineBehaviour: MonoBehaviour
    {
        [HideInInspector]
        public UnityEvent escape = new UnityEvent();

        private Animator machine;
        private TrackData track;
        public PauseMenuBehaviour pauseMenu;
        public RaceInterfaceBehaviour raceInterface;
        public EndRaceInterfaceBehaviour endRaceInterface;
        public EndMultiplayerRaceInterfaceBehaviour endMultiplayerInterface;

        public TracksListBehaviour tracksList;
        public MenuScreenBehaviour pauseMenuScreen;
        public MenuScreenBehaviour raceStatsScreen;
        private MenuScreenBehaviour menuScreen;
        private AdManager ads;
		/// <summary>
		/// Holds the trigger names that show an interstitial ad before they are set on the
		/// Animator.
		/// </summary>
		private List<string> triggersWithAd;

		private void Awake()
		{
            ads = Singleton<AdManager>.GetInstance();
			machine = this.GetComponent<Animator>();
			// The track is looked up by the active scene's name, and its id is written to the
			// Animator's TrackID integer parameter.
			track = tracksList.getTrackByScene(SceneManager.GetActiveScene().name);
			machine.SetInteger("TrackID", track.id);
			triggersWithAd = new List<string>();
			triggersWithAd.Add("PauseRace");
			triggersWithAd.Add("GlobalLeaderboard");
			triggersWithAd.Add("LocalLeaderboard");
		}

        /// <summary>
        /// Gives each state behaviour on the Animator a reference back to this component. The two
        /// leaderboard state types also get their screen's LeaderboardBehaviour and the track found
        /// in Awake, and the lobby state gets the pause menu's LobbyBehaviour.
        /// </summary>
        private void Start()
        {
            foreach (RacingState state in machine.GetBehaviours<RacingState>())
                state.race = this;
            foreach (PausedRaceState state in machine.GetBehaviours<PausedRaceState>())
                state.race = this;
            foreach (PauseMenuLeaderboardState state in machine.GetBehaviours<PauseMenuLeaderboardState>())
            {
                state.race = this;
                state.leaderboard = pauseMenuScreen.GetScreen<LeaderboardBehaviour>();
                state.track = track;
            }
            foreach (PauseMenuOptionsState state in machine.GetBehaviours<PauseMenuOptionsState>())
                state.race = this;
            foreach (PauseMenuLobbyState state in machine.GetBehaviours<PauseMenuLobbyState>())
            {
                state.race = this;
                state.lobby = pauseMenuScreen.GetScreen<LobbyBehaviour>();
            }
            foreach (EndedRaceState state in machine.GetBehaviours<EndedRaceState>())
                state.race = this;
            foreach (EndedMultiplayerRaceState state in machine.GetBehaviours<EndedMultiplayerRaceState>())
                state.race = this;
            foreach (EndedMultiplayerState state in machine.GetBehaviours<EndedMultiplayerState>())
                state.race = this;
            foreach (RaceScreenState state in machine.GetBehaviours<RaceScreenState>())
                state.race = this;
            foreach (RaceStatsState state in machine.GetBehaviours<RaceStatsState>())
                state.race = this;
            foreach (RaceStatsLeaderboardState state in machine.GetBehaviours<RaceStatsLeaderboardState>())
            {
                state.race = this;
                state.leaderboard = raceStatsScreen.GetScreen<LeaderboardBehaviour>();
                state.track = track;
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                escape.Invoke();
            }
        }

        /// <summary>
        /// Selects the screen that the forwarding methods below act on, so it must be called before
        /// them. Enum values other than the two listed leave the previous choice in place.
        /// </summary>
        public void SetMenuScreen(eMenuScreen menuScreen)
        {
            switch(menuScreen)
            {
                case eMenuScreen.PauseMenuScreen:
                    this.menuScreen = pauseMenuScreen;
                    break;
                case eMenuScreen.RaceStatsScreen:
                    this.menuScreen = raceStatsScreen;
                    break;
            }
        }
        private T GetScreen<T>()
        {
            return menuScreen.GetScreen<T>();
        }
        public void PauseRace()
        {
            raceInterface.HideInterface();
            pauseMenu.ShowPauseMenu();
        }
        public void ResumeRace()
        {
            pauseMenu.HidePauseMenu();
            raceInterface.ShowInterface();
        }
        public void EndRace()
        {
            raceInterface.HideInterface();
            endRaceInterface.Activate();
        }

        public void EndMultiplayerRace()
        {
            raceInterface.HideInterface();
            endMultiplayerInterface.ShowLobby();
        }

        public void EndMultiplayer()
        {
            pauseMenu.HidePauseMenu();
            raceInterface.HideInterface();
            endMultiplayerInterface.ShowInterface();
        }

        /// <summary>
        /// Sets the Tutorial trigger on the Animator directly, so no ad is shown, then hides both
        /// the pause menu and the race HUD.
        /// </summary>
        public void ShowTutorial()
        {
            machine.SetTrigger("Tutorial");
            pauseMenu.HidePauseMenu();
            raceInterface.HideInterface();
        }

        public void ShowHeader()
        {
            menuScreen.ShowHeader();
        }
        public void HideHeader()
        {
            menuScreen.HideHeader();
        }
        public void ChangeContent(string changeTo)
        {
            menuScreen.ChangeContent(changeTo);
        }
        public void SetProportions(float headerHeight, float footerHeight)
        {
            menuScreen.SetProportions(headerHeight, footerHeight);
        }
        public void SetButtons(bool backButton, bool acceptButton)
        {
            menuScreen.SetButtons(backButton, acceptButton);
        }
        public void SetRaceStatsButtons(List<string> buttons)
        {
            menuScreen.SetRaceStatsButtons(buttons);
        }

		/// <summary>
		/// Shows an interstitial itself and then triggers Back. Back is not in the ad list, so this
		/// call shows one ad, not two.
		/// </summary>
		public void Back()
		{
			ads.GetInterstitialAd(null).Show();
			Trigger("Back");
		}

		/// <summary>
		/// For example, PauseRace is in the list, so pressing the pause button shows an ad and then
		/// moves the Animator. A trigger that is not listed only moves the Animator.
		/// </summary>
		public void Trigger(string triggerName)
		{
			if (triggersWithAd.Contains(triggerName)) {
				ads.GetInterstitialAd(null).Show();
			}
			machine.SetTrigger(triggerName);
		}
    }
}
