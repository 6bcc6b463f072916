/*
 * Mirrors the shared MultiplayerGameState in the multiplayer lobby screen. While enabled, it
 * listens to the state's events, which fill player rows, show the track, countdown and remaining
 * time, and toggle the leave, back and start buttons. Refresh rebuilds the same button state
 * directly from the state's full, started and finished flags. The start button is rewired per
 * track to either load the track or reload the current scene. Leave and back clicks are passed on
 * to whoever sets OnLeave and OnBack.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel
{
    public class LobbyBehaviour : Engine.BaseBehaviour
    {
        [SerializeField]
        private LobbyPlayerRowBehaviour[] rows;
        [SerializeField]
        private Text trackInfo;
        [SerializeField]
        private Text timeInfo;
        [SerializeField]
        private Button leaveButton;
        [SerializeField]
        private Button backButton;
        [SerializeField]
        private Button startButton;
        [SerializeField]
        private Text startButtonText;
        [SerializeField]
        private LoaderBehaviour loader;

        private UnscaledIntervalBehaviour interval;

        private MultiplayerGameState state;
        private byte size;

        public System.Action OnLeave;
        public System.Action OnBack;

        protected override void Awake()
        {
            interval = GetComponent<UnscaledIntervalBehaviour>();

            state = Engine.Singleton<MultiplayerGameState>.GetInstance();
            base.Awake();
        }

        private void OnEnable()
        {
            // Rows are cleared before subscribing, so data from an earlier lobby stays hidden
            // until the state sends fresh updates.
            ClearRows();

            state.OnLobbySize += LobbySize;
            state.OnPlayerUpdate += SetPlayers;
            state.OnFullLobby += FullLobby;
            state.OnTrack += SetTrack;
            state.OnCountdownChange += SetCountdown;
            state.OnRemainingTimeChange += SetRemainingTime;
            state.OnStartRace += RaceStart;
            state.OnEndRace += RaceEnd;
            state.OnResults += Results;
        }

        private void OnDisable()
        {
            // Each handler added in OnEnable is removed here, so state events no longer reach the
            // lobby's UI while it is disabled.
            state.OnLobbySize -= LobbySize;
            state.OnPlayerUpdate -= SetPlayers;
            state.OnFullLobby -= FullLobby;
            state.OnTrack -= SetTrack;
            state.OnCountdownChange -= SetCountdown;
            state.OnRemainingTimeChange -= SetRemainingTime;
            state.OnStartRace -= RaceStart;
            state.OnEndRace -= RaceEnd;
            state.OnResults -= Results;
        }

        private void ClearRows()
        {
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].ClearData();
            }
        }

        public void Refresh()
        {
            bool full = state.IsFull();
            bool started = state.IsStarted();
            bool finished = state.IsFinished();

            // Only four flag combinations are handled; any other, such as started without being
            // full, leaves the UI as it was.
            if (!full && !started && !finished)
            {
                leaveButton.gameObject.SetActive(true);
                backButton.gameObject.SetActive(false);
                startButton.interactable = false;
                startButtonText.text = "start";
                timeInfo.text = "Not started";
            }
            else if (full && !started && !finished)
            {
                leaveButton.gameObject.SetActive(false);
                backButton.gameObject.SetActive(true);
                startButton.interactable = false;
                // While the lobby is full but not started, the start button's text shows the
                // countdown instead of its label.
                SetCountdown(state.GetCountdown());
                timeInfo.text = "Not started";
            }
            else if (full && started && !finished)
            {
                leaveButton.gameObject.SetActive(false);
                backButton.gameObject.SetActive(true);
                // The start button becomes clickable only while the race runs and has not
                // finished.
                startButton.interactable = true;
                startButtonText.text = "start";
                SetRemainingTime(state.GetRemainingTime());
            }
            else if (full && started && finished)
            {
                leaveButton.gameObject.SetActive(false);
                backButton.gameObject.SetActive(true);
                startButton.interactable = false;
                startButtonText.text = "start";
                SetRemainingTime(state.GetRemainingTime());
            }
        }

        public void Reload()
        {
            Engine.Singleton<MultiplayerGameState>.GetInstance().TriggerReload();
        }

        private void LobbySize(byte size)
        {
            this.size = size;

            // Rows below size are shown and the rest hidden: size 3 with 6 rows enables rows 0 to
            // 2 and disables 3 to 5. The size is kept for SetPlayers.
            int index = 0;
            for (; index < this.size; index++)
            {
                rows[index].Enable();
            }
            for (; index < rows.Length; index++)
            {
                rows[index].Disable();
            }

            // A new lobby size resets the buttons to the not-full layout: leave shown, back
            // hidden.
            if (leaveButton != null)
            {
                leaveButton.gameObject.SetActive(true);
            }
            if (backButton != null)
            {
                backButton.gameObject.SetActive(false);
            }
        }

        private void SetPlayers(LobbyPlayer[] players)
        {
            int index = 0;
            // The array is sorted in place, so the caller's array is reordered too.
            System.Array.Sort(players, ComparePlayerPosition);
            for (; index < players.Length; index++)
            {
                rows[index].SetData(players[index]);
            }
            // Remaining shown rows up to size are cleared: 2 players in a lobby of 4 fill rows 0
            // and 1 and clear rows 2 and 3.
            for (; index < size; index++)
            {
                rows[index].ClearData();
            }
        }

        /// <summary>
        /// Position 0 sorts after every set position, and set positions sort ascending, so
        /// positions 0, 2, 1 order as 1, 2, 0.
        /// </summary>
        private int ComparePlayerPosition(LobbyPlayer a, LobbyPlayer b)
        {
            if (a.position == 0 && b.position != 0)
            {
                return 1;
            }
            if (a.position != 0 && b.position == 0)
            {
                return -1;
            }
            return a.position.CompareTo(b.position);
        }

        private void FullLobby()
        {
            leaveButton.gameObject.SetActive(false);
            backButton.gameObject.SetActive(true);
        }

        private void SetTrack(TrackData track)
        {
            if (track == null)
            {
                trackInfo.text = "???";

                if (startButton != null)
                {
                    // Without a track, the start button gets no listener, so clicking it does
                    // nothing.
                    startButton.onClick.RemoveAllListeners();
                }
            }
            else
            {
                trackInfo.text = track.name;

                if (startButton != null)
                {
                    // Old listeners are removed first so the button carries exactly one action for
                    // the current track.
                    startButton.onClick.RemoveAllListeners();
                    // If the track scene is already loaded, start reloads the current scene;
                    // otherwise it loads the track, which also sets the loaded flag.
                    if (state.IsTrackLoaded())
                    {
                        startButton.onClick.AddListener(delegate {
                            loader.Reload();
                        });
                    }
                    else
                    {
                        startButton.onClick.AddListener(delegate {
                            loader.LoadMultiplayerTrack(track);
                        });
                    }
                }
            }
        }

        private void SetCountdown(byte seconds)
        {
            // Formats as zero minutes and two-digit seconds, so 7 shows as 0:07.
            startButtonText.text = string.Format("0:{0:00}", seconds);
        }

        private void SetRemainingTime(uint totalSeconds)
        {
            // totalSeconds is unsigned, so this branch catches exactly 0.
            if (totalSeconds <= 0)
            {
                timeInfo.text = "Race ended";
                return;
            }

            // Integer division happens before FloorToInt: 125 seconds gives 2 minutes and 5
            // seconds, shown as 2:05.
            int minutes = Mathf.FloorToInt(totalSeconds / 60);
            int seconds = (int)(totalSeconds % 60);
            timeInfo.text = string.Format("{0}:{1:00}", minutes, seconds);
        }

        private void RaceStart(int trackId)
        {
            startButton.interactable = true;
            startButtonText.text = "start";
        }

        private void RaceEnd()
        {
            if (startButton != null)
            {
                startButton.interactable = false;
            }
            if (startButtonText != null)
            {
                startButtonText.text = "start";
            }
        }

        private void Results()
        {
            // If no UnscaledIntervalBehaviour is on this object, results change nothing.
            if(null == interval)
            {
                return;
            }

            interval.enabled = false;
        }

        public void OnClickLeave()
        {
            if (OnLeave != null)
            {
                OnLeave();
            }
        }

        public void OnClickBack()
        {
            if (OnBack != null)
            {
                OnBack();
            }
        }

        /// <summary>
        /// Both results modes ask the state to reload. Running results then offers start in place
        /// of back; final results does the reverse and also stops the interval.
        /// </summary>
        public void RunningResults()
        {
            Reload();
            backButton.gameObject.SetActive(false);
            startButton.gameObject.SetActive(true);
        }

        public void FinalResults()
        {
            Reload();
            backButton.gameObject.SetActive(true);
            startButton.gameObject.SetActive(false);
            Results();
        }

        public void DisplayRacePoints()
        {
            for(int i = 0; i < rows.Length; i++)
            {
                rows[i].DisplayRacePoints();
            }
        }
    }
}
