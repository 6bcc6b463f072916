/*
 * Runs the multiplayer lobby from finding a room to closing it. Enabling the object subscribes to
 * events of the shared MultiplayerGameState, the lobby and the room finisher, then asks the server
 * for a room. RoomFound copies the room's data into the state and stores roomId, which turns on
 * polling in Update. The LobbyTick delegate decides what each poll does: it starts as RoomTick, a
 * full lobby or an already started race swaps it to RaceTimesTick, and Results removes both.
 * Server failures send the player back to the menu with an error popup, and disabling the object
 * undoes the subscriptions.
 */
using System;

using NordaVel.Engine;

using UnityEngine;

using UnityEngine.Events;

namespace NordaVel {
    public class MultiplayerBehaviour : BaseBehaviour {
        [SerializeField]
        private LobbyBehaviour lobby;

        [SerializeField]
        private GameObject loading;

        [SerializeField]
        private TracksListBehaviour tracksList;

		[SerializeField]
		private NationalitiesListBehaviour nationalitiesList;

        [SerializeField]
        private LoaderBehaviour loader;

        [SerializeField]
        private MenuStateMachine machine;

        [SerializeField]
		private float refreshInterval = 5.0f;

        [SerializeField]
        private Tracking.AnalyticsInitializer tracker;

        [SerializeField]
        private ErrorPopupBehaviour errorPopup;

        [SerializeField, TextArea]
        private String notEnoughFuelError;

        [SerializeField, TextArea]
        private String failedRoomFoundError;

        [SerializeField, TextArea]
        private String failedCloseRoomError;

        private float timePassed;

        private FetchMultiplayerTimesBehaviour downloader;

        private FinishMultiplayerRoomBehaviour finisher;

        private UInt32 roomId;

        private Tracking.Analytics analytics;

        private Api server;

        private FuelState fuel;

        private MultiplayerGameState state;

        private Action LobbyTick;

        protected override void Awake() {
            analytics = tracker.analytics;
            server = Singleton<Api>.GetInstance();
            fuel = FuelState.GetInstance();
            state = Singleton<MultiplayerGameState>.GetInstance();
            downloader = GetComponent<FetchMultiplayerTimesBehaviour>();
            finisher = GetComponent<FinishMultiplayerRoomBehaviour>();
            base.Awake();
        }

        protected override void CheckDependencies () {
            base.CheckDependencies();
            IsAssigned(analytics);
            IsAssigned(server);
            IsAssigned(fuel);
            IsAssigned(state);
            IsAssigned(downloader);
            IsAssigned(finisher);
        }

        private void OnEnable () {
            this.state.OnStartRace += LoadTrack;
            this.state.OnEndRace += CloseRoom;
            this.state.OnFullLobby += FullLobby;
            this.state.OnResults += Results;
            this.lobby.OnLeave += LeaveRoom;
            this.lobby.OnBack += BackToMenu;
            LobbyTick += RoomTick;
            finisher.OnFail += CloseRoomFail;
            // FindRoom runs on every enable, so reopening this screen always starts a fresh room
            // search.
            FindRoom();
        }

        private void OnDisable () {
            this.state.OnStartRace -= LoadTrack;
            this.state.OnEndRace -= CloseRoom;
            this.state.OnFullLobby -= FullLobby;
            this.state.OnResults -= Results;
            this.lobby.OnLeave -= LeaveRoom;
            this.lobby.OnBack -= BackToMenu;
            LobbyTick -= RoomTick;
            // Both tick handlers are removed because either one may be attached when the object is
            // disabled.
            LobbyTick -= RaceTimesTick;
            this.finisher.OnFail -= CloseRoomFail;
        }

        private void CheckMultiplayer () {
            if (this.state.IsFinished()) {
                CloseRoom();
            }
        }

        void Update () {
            // A roomId of 0 means there is no room yet, so nothing is polled while a search is
            // pending or after it fails.
            if (this.roomId == 0) {
                return;
            }
            this.timePassed += Time.deltaTime;
            // The timer is reset to zero rather than reduced. With a 5 second interval and 0.02
            // second frames, a tick fires on the first frame past 5 seconds and the overshoot is
            // dropped.
            if (this.refreshInterval < this.timePassed) {
                if(LobbyTick != null) {
                    LobbyTick();
                }
                this.timePassed = 0;
            }
        }

        private void FindRoom () {
            // The previous room is forgotten, so Update polls nothing until RoomFound sets the new id.
            this.roomId = 0;
            loading.SetActive(true);
            lobby.gameObject.SetActive(false);
            server.FindRoom(RoomFound);
        }

        private void RoomTick() {
            server.RoomTick(this.roomId, RoomTicked);
        }

        private void RaceTimesTick() {
            downloader.FetchTimes();
        }

        private void LeaveRoom() {
            loading.SetActive(true);
            server.LeaveRoom(this.roomId, RoomLeft);
        }

        private void LoadTrack(Int32 trackId) {
            loader.LoadMultiplayerTrack(tracksList.getTrack(trackId));
        }

        private void CloseRoom() {
            loading.SetActive(true);
            finisher.FinishRoom();
        }

        private void CloseRoomFail() {
            Results();
            errorPopup.Open(failedCloseRoomError);
            analytics.LogException("Failed to close multiplayer room", false);
        }

        private void FullLobby() {
            // Once the lobby is full, room polling stops and race time fetching takes over. The
            // local fuel is then set to what the room reports for this user, written only when it
            // differs.
            LobbyTick -= RoomTick;
            LobbyTick += RaceTimesTick;
            Byte usedFuel = state.GetPlayersFuel(server.UserId);
            if (this.fuel.GetAmount() != usedFuel) {
                this.fuel.SetAmount(usedFuel);
            }
        }

        private void Results() {
            // Both handlers are removed, so Update keeps counting time but the null check stops it
            // from polling anything.
            LobbyTick -= RoomTick;
            LobbyTick -= RaceTimesTick;
            loading.SetActive(false);
        }

        private void RoomFound(Response response) {
            if (response.code == ResponseCode.OK || response.code == ResponseCode.CREATED) {
                analytics.LogScreen("Lobby");
                lobby.gameObject.SetActive(true);
                RoomResponseData roomData = this.GetRoomData(response.body);
                this.SetRoom(roomData);
                this.SetPlayers(roomData);
                this.SetTrack(roomData);
                this.SetTimes(roomData);
                this.roomId = roomData.id;
                // A nonzero race start time means the race has already begun. Lobby polling is
                // replaced by race time fetching, and the lobby is refreshed only after the first
                // times arrive. RemoveAllListeners also drops any other OnTimesFetched listener.
                if (0.0f != roomData.race_start_time) {
                    LobbyTick -= RoomTick;
                    LobbyTick += RaceTimesTick;
                    this.downloader.OnTimesFetched.RemoveAllListeners();
                    this.downloader.OnTimesFetched.AddListener(RaceTimesOnStart);
                    this.downloader.FetchTimes();
                } else {
                    lobby.Refresh();
                    loading.SetActive(false);
                }
            } else if (response.code == 412) {
                loading.SetActive(false);
                FallbackToMenu();
                errorPopup.Open(notEnoughFuelError);
            } else {
                loading.SetActive(false);
                FallbackToMenu();
                errorPopup.Open(failedRoomFoundError);
                analytics.LogException("Failed to find a multiplayer room " + response.code, false);
            }
        }

        private void RaceTimesOnStart() {
            // The listener removes itself so later fetches from RaceTimesTick don't refresh the
            // lobby again. CheckMultiplayer then closes the room at once if the race has already
            // ended.
            this.downloader.OnTimesFetched.RemoveListener(RaceTimesOnStart);
            lobby.Refresh();
            loading.SetActive(false);
            CheckMultiplayer();
        }

        private void RoomTicked(Response response) {
            // Non-OK ticks are ignored, and the next poll simply tries again. Each successful tick
            // vibrates the device while the state reports a full room.
            if (response.code == ResponseCode.OK) {
                RoomResponseData roomData = this.GetRoomData(response.body);
                this.SetPlayers(roomData);
                this.SetTrack(roomData);
                this.SetTimes(roomData);
                if (state.IsFull()) {
                    Handheld.Vibrate();
                }
            }
        }

        private void RoomLeft(Response response) {
            // Loading is hidden in every case, but the menu is only left when the server confirms
            // the leave.
            if (response.code == ResponseCode.OK) {
                BackToMenu();
            }
            loading.SetActive(false);
        }

        /// <summary>
        /// BackToMenu logs the screen change and FallbackToMenu does not. Both leave through
        /// ExitMultiplayer, which skips the next advert.
        /// </summary>
        private void BackToMenu () {
            analytics.LogScreen("mainMenu");
            machine.ExitMultiplayer();
        }

        private void FallbackToMenu () {
            machine.ExitMultiplayer();
        }

        private RoomResponseData GetRoomData(String json) {
            return JsonUtility.FromJson<RoomResponseData>(json);
        }

        private RoomRaceTimesResponseData GetRoomTimesData(String json) {
            return JsonUtility.FromJson<RoomRaceTimesResponseData>("{\"times\": " + json + "}");
        }

        private void SetRoom(RoomResponseData data) {
            state.SetRoom(data.id, data.max_players, data.length);
        }

        private void SetPlayers(RoomResponseData data) {
            // The array is rebuilt on each call and handed whole to the state, so the state
            // receives exactly the users in this response.
            LobbyPlayer[] players = new LobbyPlayer[data.users.Length];
            for(Int32 i = 0, l = data.users.Length; i < l; ++i) {
                players[i] = CreatePlayer(data, i);
            }
            state.SetPlayers(players);
        }

        /// <summary>
        /// Ids and countries are cast to UInt32, and the flag comes from nationalitiesList by
        /// country. Each player starts with an empty TrackTime and an empty Int64 array.
        /// </summary>
        private LobbyPlayer CreatePlayer(RoomResponseData data, Int32 i) {
            return new LobbyPlayer(
                (UInt32)data.users[i].id,
                nationalitiesList.getFlag((UInt32)data.users[i].country),
                data.users[i].nickname,
                TrackTime.createEmpty(),
                new Int64[] {},
                data.users[i].points,
                data.users[i].fuel,
                0,
                0,
                0,
                0,
                null
            );
        }

        private void SetTrack(RoomResponseData data) {
            try {
                state.SetTrack(tracksList.getTrack(data.track));
            } catch (UnknownTrack) {
                state.SetTrack(null);
            }
        }

        private void SetTimes(RoomResponseData data) {
            // If either server time is zero, the state's times are left as they were.
            if (data.race_start_time == 0 || data.race_end_time == 0) {
                return;
            }
            // Server times are moved onto the local realtimeSinceStartup clock by their offset
            // from the server's now. With server now 1000, start 1030, end 1090 and local now 12,
            // start becomes 42 and end 102, giving a start countdown of 30 and 90 seconds left. A
            // start already in the past gives a countdown of 0.
            Single now = Mathf.Ceil(Time.realtimeSinceStartup);
            Single raceStartTime = now + Convert.ToSingle(data.race_start_time - data.now);
            Single raceEndTime = now + Convert.ToSingle(data.race_end_time - data.now);
            Byte raceStartTimer = (Byte)(0 < raceStartTime - now ? raceStartTime - now : 0);
            UInt32 raceTimerLeft = (UInt32)(raceEndTime - now);
            state.SetTimes(raceStartTime, raceEndTime, raceStartTimer, raceTimerLeft);
        }
    }
}
