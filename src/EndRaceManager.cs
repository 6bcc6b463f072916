/*
 * Runs the end-of-race sequence for single-player races and for multiplayer room races. OnEnable
 * subscribes to the finish line, the penalty zones and the room end. DoEndRace then starts
 * EndRaceProcedure or EndMultiplayerRaceProcedure, depending on whether a room track is loaded,
 * and EndMultiplayer starts EndMultiplayerProcedure. Each procedure fades the overlay in and swaps
 * the driven car for a stopped copy at a fixed spot. It then does its network work behind a
 * loading indicator, switches camera, fades out and raises an event with before and after values.
 * The falseTime flag blocks uploads, analytics and achievements, and two running flags make a room
 * end that arrives during the race-end sequence wait and run after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using FormulaNations.Achievements;
using NordaVel;
using NordaVel.Engine;
using NordaVel.Saves;
using System.Linq;

public class EndRaceManager : BaseBehaviour
{
	public Race.RaceStateMachineBehaviour raceStateMachine;
	public EndRaceInterfaceBehaviour endRaceInterface;
	public RaceStatsBehaviour raceStats;
	public QuickInfoBehaviour quickInfo;
	public float waitQuickInfo = 3.0f;
	public RaceTimeController raceTimeController;
	public RaceBehaviour race;
	public Fade overlay;
	public float waitAfterFade = 1.5f;	// wait after the Fade animation
	public GameObject car;
	public GameObject carPosition;
	public GameObject lookAtObject;
	public GameObject mainCamera;
	public GameObject endCamera;
	public GameObject endCar;
	/// <summary>
	/// Start overwrites this with a scene search for an object named RaceTimes, so any inspector
	/// value is replaced; each procedure hides it just before the final fade out.
	/// </summary>
	public GameObject raceTimes;
	/// <summary>
	/// The procedures read this, progress and player without null checks, so all three must be set
	/// before a race ends.
	/// </summary>
	[HideInInspector]
	public RewardsSystemBehaviour rewardsSystem;
	[HideInInspector]
	public GameProgress progress;
	[HideInInspector]
	public PlayerBehaviour player;

	string sign;
	/// <summary>
	/// Set by a penalty zone or by a room end and never cleared in this class; while true, the race
	/// is shown as a disqualification and nothing is uploaded, logged to analytics or counted for
	/// achievements.
	/// </summary>
	bool falseTime = false;
	public RaceTimeBehaviour raceTime;
	/// <summary>
	/// Checked only at the end of EndRaceProcedure, together with saveOptions being non-null.
	/// </summary>
	public bool showSaveOptions = false;
	public GameObject saveOptions;
	public Tracking.Analytics analytics;
	public PopupsBehaviour popups;

	/// <summary>
	/// Shared by UploadTime's wait loop and the upload callbacks; currentTime keeps the upload
	/// arguments so a retry resends the same data.
	/// </summary>
	bool uploadTimeDone = false;
	TimeUploader currentTime;
	/// <summary>
	/// Filled in Start and evaluated in list order after each valid single-player race.
	/// </summary>
	List<Achievement> achievements;
	/// <summary>
	/// Start picks the API or the offline implementation from the server's authentication state.
	/// </summary>
	Leaderboard leaderboard;
	Cloud cloud;
	Api server;
	Session session;

	MultiplayerGameState multiplayer;
	FetchMultiplayerTimesBehaviour downloader;
	FinishMultiplayerRoomBehaviour finisher;
	FuelInitializerBehaviour fuelInitializer;

	[HideInInspector]
	public UnityEvent OnMultiplayerEndRace;
	[HideInInspector]
	public MultiplayerEndEvent OnMultiplayerEnd;

	/// <summary>
	/// The first is true while EndMultiplayerRaceProcedure runs. The second is true while
	/// EndMultiplayerProcedure runs, and also when a room end is queued behind the race-end
	/// sequence.
	/// </summary>
	bool endMultiplayerRaceRunning;
	bool endMultiplayerRunning;

	/// <summary>
	/// Resolves the API, session and multiplayer singletons and the three sibling components, and
	/// creates both multiplayer events before handing over to the base class.
	/// </summary>
	protected override void Awake() {
		server = NordaVel.Engine.Singleton<NordaVel.Api>.GetInstance();
		session = NordaVel.Session.GetInstance();
		multiplayer = NordaVel.Engine.Singleton<NordaVel.MultiplayerGameState>.GetInstance();
		downloader = GetComponent<FetchMultiplayerTimesBehaviour>();
		finisher = GetComponent<FinishMultiplayerRoomBehaviour>();
		fuelInitializer = GetComponent<FuelInitializerBehaviour>();
		OnMultiplayerEndRace = new UnityEvent();
		OnMultiplayerEnd = new MultiplayerEndEvent();
		base.Awake();
	}

	/// <summary>
	/// Checks every reference that Awake resolves, in addition to whatever the base class checks.
	/// </summary>
	protected override void CheckDependencies() {
		base.CheckDependencies();

		IsAssigned(server);
		IsAssigned(session);
		IsAssigned(multiplayer);
		IsAssigned(downloader);
		IsAssigned(finisher);
		IsAssigned(fuelInitializer);
		IsAssigned(OnMultiplayerEndRace);
		IsAssigned(OnMultiplayerEnd);
	}

	/// <summary>
	/// CheckMultiplayer runs last because EndMultiplayerProcedure needs endCar, raceTimes and the
	/// flags, all of which are set above it.
	/// </summary>
	void Start() {
		DeactivateQuickInfo();

		raceTimes = GameObject.Find("RaceTimes");

		endMultiplayerRaceRunning = false;
		endMultiplayerRunning = false;

		raceStats.Deactivate();
		overlay.gameObject.SetActive(false);

		// One stopped copy per scene, reused by every end procedure.
		endCar = InitEndCarModel();

		if ( server.authenticated )
		{
			leaderboard = new ApiLeaderboard(server);
			cloud = new ApiCloud(server);
		} else
		{
			leaderboard = new OfflineLeaderboard();
			cloud = new OfflineCloud();
		}

		// A single reporter is shared by all the achievements below.
		var reporter = AchievementReporterFactory.CreateReporter();

		achievements = new List<Achievement>();
		// The top speed tiers all require a race without penalties; for example, 230 with no
		// penalties passes the 200 and 225 checks but fails 250 and 275.
		achievements.Add(new Achievement("ACHIEVEMENT_ID_TOP_SPEED_200",data => {
			var _data = (FinishedRaceData)data;
			return _data.TopSpeed >= 200 && _data.penalties.isEmpty();
		}, reporter));
		achievements.Add(new Achievement("ACHIEVEMENT_ID_TOP_SPEED_225",data => {
			var _data = (FinishedRaceData)data;
			return _data.TopSpeed >= 225 && _data.penalties.isEmpty();
		}, reporter));
		achievements.Add(new Achievement("ACHIEVEMENT_ID_TOP_SPEED_250",data => {
			var _data = (FinishedRaceData)data;
			return _data.TopSpeed >= 250 && _data.penalties.isEmpty();
		}, reporter));
		achievements.Add(new Achievement("ACHIEVEMENT_ID_TOP_SPEED_275",data => {
			var _data = (FinishedRaceData)data;
			return _data.TopSpeed >= 275 && _data.penalties.isEmpty();
		}, reporter));
		// Needs a start reaction strictly below 0.050 and ignores penalties.
		achievements.Add(new Achievement("ACHIEVEMENT_ID_REACTION_TIME",data => {
			return ((FinishedRaceData)data).reactionTime < 0.050f;
		}, reporter));
		achievements.Add(new Achievement("ACHIEVEMENT_ID_NO_PENALTIES",data => {
			return ((FinishedRaceData)data).penalties.isEmpty();
		}, reporter));
		// Adds 1 to the incremental achievement for each race without penalties.
		achievements.Add(new IncrementalAchievement("ACHIEVEMENT_ID_CLEAN_RACES",1,data => {
			return ((FinishedRaceData)data).penalties.isEmpty();
		}, reporter));

		// reset value for next race result
		GameSettings.settings.resetActualStatistic();

		CheckMultiplayer();
	}

	void DeactivateQuickInfo()
	{
		quickInfo.Deactivate();
	}

	/// <summary>
	/// Clones the driven car and disables its end-of-race stop, then stops it at once. It also
	/// hides the dashboard and enables visuals, and leaves the clone inactive until a procedure
	/// shows it.
	/// </summary>
	protected GameObject InitEndCarModel() {
		var endCar = (GameObject)Instantiate(car);
		endCar.SetActive(false);
		endCar.GetComponent<StopAI>().stopAtEndRace = false;
		endCar.GetComponent<StopAI>().DoStop();

		endCar.transform.FindChild("DashBoard").gameObject.SetActive(false);
		endCar.GetComponent<NordaVel.Car.ShadingBehaviour>().EnableVisual();

		return endCar;
	}

	/// <summary>
	/// In a room, returns the player's stored room time; otherwise returns the stored best
	/// single-player lap. A value of zero or less is treated as having no earlier time.
	/// </summary>
	protected float RaceTime() {
		if (multiplayer.IsTrackLoaded())
		{
			return multiplayer.GetPlayersTime(server.UserId).seconds;
		}
		return GameSettings.settings.Stats.RoundTime;
	}

	/// <summary>
	/// The difference is the current lap minus the earlier time; for example, an earlier 62.4 and a
	/// current 61.9 give -0.5, which is shown with a minus sign on the success background.
	/// </summary>
	void DrawRaceTimeDifference()
	{
		float raceTime = RaceTime();
		float actualRoundTime = GameSettings.settings.ActualStats.RoundTime;

		float raceTimeDifference = actualRoundTime - raceTime;
		bool trackLoaded = multiplayer.IsTrackLoaded();

		// With no earlier time, raceTime is usually 0, so the difference is the whole lap time and
		// is shown as a plain time.
		if (raceTime <= 0)
		{
			this.raceTime.SetTime(new TrackTime(raceTimeDifference));
			this.raceTime.SetBackground(Formula.Colors.color.Background);
		}
		else if (0 <= raceTimeDifference)
		{
			this.raceTime.SetSplitTime(raceTimeDifference, "+");
			this.raceTime.SetBackground(Formula.Colors.color.Error);
		}
		else
		{
			this.raceTime.SetSplitTime(raceTimeDifference, "-");
			this.raceTime.SetBackground(Formula.Colors.color.Success);

			// Change the color of the background if it's an world record
			if (trackLoaded)
			{
				TrackTime worldRecord = multiplayer.GetBestTime();
				if (!worldRecord.IsEmpty() && actualRoundTime < worldRecord.seconds)
				{
					this.raceTime.SetBackground(Formula.Colors.color.WorldRecord);
				}
			}
		}

		this.raceTime.gameObject.SetActive(true);
	}

	/// <summary>
	/// Copies the marker's position and then turns the car to face the look-at object.
	/// </summary>
	protected void MoveCar(){
		endCar.transform.position = new Vector3(carPosition.transform.position.x, carPosition.transform.position.y, carPosition.transform.position.z);
		endCar.transform.LookAt(lookAtObject.transform.position);
	}

	protected void SetCamera(){
		mainCamera.SetActive(false);
		endCamera.SetActive(true);
	}

	protected System.TimeSpan ParseTime(float seconds){
		return System.TimeSpan.FromSeconds(seconds);
	}

	/// <summary>
	/// OnDisable removes exactly these three handlers, so the two methods must stay in step.
	/// </summary>
	void OnEnable() {
		FinishLineController.onFinished += DoEndRace;
		PenaltyZoneController.onPenaltyZoneTriggered += SetFalseTime;
		multiplayer.OnEndRace += EndMultiplayer;
	}

	void OnDisable() {
		FinishLineController.onFinished -= DoEndRace;
		PenaltyZoneController.onPenaltyZoneTriggered -= SetFalseTime;
		multiplayer.OnEndRace -= EndMultiplayer;
	}

	/// <summary>
	/// Covers a room that already finished before this scene started, since no OnEndRace event will
	/// arrive for it.
	/// </summary>
	protected void CheckMultiplayer()
	{
		if (multiplayer.IsTrackLoaded() && multiplayer.IsFinished())
		{
			EndMultiplayer();
		}
	}

	protected void EndMultiplayer()
	{
		// A room left before its end must not end a later race that is not in a room.
		if (!multiplayer.IsTrackLoaded())
		{
			return;
		}
		// Closes any open pause menu before the end sequence takes over.
		raceStateMachine.Trigger("CancelPauseMenu");
		// Unsubscribing stops later finish-line crossings, penalty zones and room-end events from
		// starting another procedure.
		OnDisable();
		// multiplayer end means that we can't trust the race results
		SetFalseTime();

		// If the race-end sequence is running, only queue the room end; that sequence runs
		// EndMultiplayerProcedure when it ends.
		if (endMultiplayerRaceRunning)
		{
			endMultiplayerRunning = true;
		} else
		{
			StartCoroutine(EndMultiplayerProcedure());
		}
	}

	public void SetFalseTime(){
		falseTime = true;
	}

	public delegate void RaceEndEventHandler(RaceEndEventArgs data);
	public event RaceEndEventHandler RaceEnd;

	/// <summary>
	/// The event is raised once, at the very end of EndRaceProcedure.
	/// </summary>
	protected void OnRaceEnd(RaceEndEventArgs data) {
		if (RaceEnd != null)
		{
			RaceEnd(data);
		}
	}

	/// <summary>
	/// In a room, the race-end sequence is skipped when a room end is already running or queued,
	/// because the room end takes precedence.
	/// </summary>
	public void DoEndRace() {
		if (multiplayer.IsTrackLoaded())
		{
			if (!endMultiplayerRunning)
			{
				StartCoroutine(EndMultiplayerRaceProcedure());
			}
		}
		else
		{
			StartCoroutine(EndRaceProcedure());
		}
	}

	/// <summary>
	/// Coins and fuel are read before FinishRoom, so the event can report both values from before
	/// and after the room closes.
	/// </summary>
	public IEnumerator EndMultiplayerProcedure()
	{
		uint coinsBefore = player.currency;
		uint fuelBefore = player.fuel;
		endMultiplayerRunning = true;
		overlay.gameObject.SetActive(true);
		overlay.FadeIn();

		// A do-while yields at least one frame before it first reads FadeInProgress.
		do	{
			yield return null;
		} while (overlay.FadeInProgress);

		endCar.SetActive(true);
		endCar.GetComponent<SoundController>().enabled = true;
		car.SetActive(false);

		MoveCar();
		DeactivateQuickInfo();

		raceStateMachine.Trigger("EndMultiplayer");

		overlay.ShowLoading();
		// Waits until the finisher reports the room finished, with the loading indicator shown.
		yield return FinishRoom();
		overlay.HideLoading();

		SetCamera();
		yield return new WaitForSeconds(waitAfterFade);

		raceTimes.SetActive(false);
		overlay.FadeOut();

		do	{
			yield return null;
		} while (overlay.FadeInProgress);
		overlay.gameObject.SetActive(false);

		// Rank totals and positions come from the multiplayer state after FinishRoom, paired with
		// the values captured at the start.
		OnMultiplayerEnd.Invoke(new MultiplayerEndData(
			multiplayer.GetPlayersPosition(server.UserId),
			coinsBefore,
			player.currency,
			fuelBefore,
			player.fuel,
			new TrackRank(multiplayer.GetWorldRankBefore()),
			new TrackRank(multiplayer.GetWorldRankAfter()),
			multiplayer.GetWorldPlayers(),
			new TrackRank(multiplayer.GetNationalRankBefore()),
			new TrackRank(multiplayer.GetNationalRankAfter()),
			multiplayer.GetNationalPlayers(),
			player.GetNationality().flag));

		// Cleared only here, so DoEndRace keeps ignoring finish events until the whole room end
		// has played out.
		endMultiplayerRunning = false;
	}

	public IEnumerator EndMultiplayerRaceProcedure()
	{
		endMultiplayerRaceRunning = true;

		// All inputs are read before the fade, while the stats still describe the lap just driven.
		var personalBest = multiplayer.GetPlayersTime(server.UserId);
		var raceTime = new TrackTime(GameSettings.settings.ActualStats.RoundTime);
		var splits = GameSettings.settings.ActualStats.GetGapTimes();
		// CompareTo returning -1 means this lap is faster than the player's stored room time.
		var isNewTime = raceTime.CompareTo(personalBest) == -1;
		var isValidTime = !falseTime;

		DrawRaceTimeDifference();

		overlay.gameObject.SetActive(true);
		overlay.FadeIn();

		do	{
			yield return null;
		} while (overlay.FadeInProgress);

		endCar.SetActive(true);
		endCar.GetComponent<SoundController>().enabled = true;
		car.SetActive(false);

		MoveCar();
		DeactivateQuickInfo();

		raceStateMachine.Trigger("EndMultiplayerRace");

		// A slower or penalised lap skips both the upload and the refresh of room times.
		if (isValidTime && isNewTime)
		{
			var ghost = EncodeShadowCar();

			overlay.ShowLoading();
			yield return UploadRoomTime(raceTime, splits, ghost);
			yield return DownloadRoomTimes();
			overlay.HideLoading();
		}

		SetCamera();
		yield return new WaitForSeconds(waitAfterFade);

		raceTimes.SetActive(false);
		overlay.FadeOut();

		do	{
			yield return null;
		} while (overlay.FadeInProgress);
		overlay.gameObject.SetActive(false);

		OnMultiplayerEndRace.Invoke();

		// The flag is cleared first, so the queued room end sees that no race-end sequence is
		// running; it then runs inline within this coroutine.
		endMultiplayerRaceRunning = false;
		if (endMultiplayerRunning)
		{
			yield return EndMultiplayerProcedure();
		}
	}

	/// <summary>
	/// Captures every before value up front, because the uploads below change the stored settings.
	/// The cups and coins counts start equal and grow only by the resolved rewards.
	/// </summary>
	public IEnumerator EndRaceProcedure() {
		var trophies = GameSettings.settings.getTrophiesPositions();

		float beforeTime = GameSettings.settings.Stats.RoundTime;
		float afterTime = GameSettings.settings.ActualStats.RoundTime;
		long[] splits = GameSettings.settings.ActualStats.GetGapTimes();

		uint beforeWorldRank = trophies.worldRank;
		uint beforeNationalRank = trophies.nationalRank;
		uint beforeCupsCount = player.trophies;
		uint afterCupsCount = player.trophies;
		uint beforeCoinsCount = player.currency;
		uint afterCoinsCount = player.currency;

		var sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		var trackStatistic = GameSettings.settings.getTrackStatistic(sceneName);
		var beforeTrackNationRank = trackStatistic.NationalRank;
		var beforeTrackWorldRank = trackStatistic.WorldRank;

		// Must be computed before anything saves the new time; an empty stored time counts as a
		// new best.
		var newBestTime = IsBetterTime() || IsFirstTime();
		var isValidTime = !falseTime;

		// Draw the race time difference
		DrawRaceTimeDifference();

		// Fade in
		overlay.gameObject.SetActive(true);
		overlay.FadeIn();

		do	{
			yield return null;
		} while (overlay.FadeInProgress);

		// Set Car visible
		endCar.SetActive(true);
		// Reset sound engine
		endCar.GetComponent<SoundController>().enabled = true;
		car.SetActive(false);

		// Move car to the end position
		MoveCar();
		DeactivateQuickInfo();

		// Set State to finish
		raceStateMachine.Trigger("EndRace");

		if (isValidTime)
		{
			analytics.LogFinishedRace(
				UnityEngine.SceneManagement.SceneManager.GetActiveScene().name,
				GameSettings.settings.ActualStats.RoundTime,
				GameSettings.settings.ActualStats.TopSpeed,
				GameSettings.settings.ActualStats.StartReaction,
				RaceTimeController.penalties,
				(byte)GameSettings.settings.Options.controlsScheme
			);
		}

		// Log event in player progress
		progress.Log("firstRaceTime");

		// Log the false start explanation, if needed
		if (isValidTime && session.GetFalseStartExplained())
		{
			session.SetFalseStartExplained(false);
			player.tutorial.FalseStartCompleted();
			player.Persist();
		}

		if (isValidTime && newBestTime)
		{
			var track = race.tracksList.getTrackByScene(sceneName);
			var raceTimeSpan = new TrackTime(afterTime);
			var totalMilliseconds = raceTimeSpan.ToMilliseconds();
			var rewards = rewardsSystem.ResolveRewards(raceTimeSpan);
			var ghost = string.Empty;

			// A ghost is encoded only for laps under the track's upload threshold; otherwise an
			// empty ghost string is uploaded. The encoding time is logged in milliseconds, so
			// 0.0423 seconds is logged as 42.
			if (afterTime < track.requiredTimeForUpload)
			{
				var shadowCarEncodingBeforeTime = Time.realtimeSinceStartup;
				ghost = EncodeShadowCar();
				var shadowCarEncodingTime = Time.realtimeSinceStartup - shadowCarEncodingBeforeTime;
				long shadowCarEncodingTimeInMilliseconds = System.Convert.ToInt64(shadowCarEncodingTime * 1000);
				analytics.LogEndRaceTiming(shadowCarEncodingTimeInMilliseconds, track.scene, "GhostEncoding");
			}

			// For example, two rewards worth 50 coins each add 2 cups and 100 coins.
			afterCupsCount += (uint) rewards.Length;
			afterCoinsCount += (uint) rewards.Sum(x => x.coins);
			LogTrophyProgress(beforeCupsCount, afterCupsCount);
			session.SetSingleplayerWin(0 < rewards.Length);

			overlay.ShowLoading();
			// This first refresh gives the ranks before the upload; a player with no cups yet is
			// given the player totals as before ranks, which places them last.
			yield return UpdateTrophiesPosition();

			trophies = GameSettings.settings.getTrophiesPositions();
			if (beforeCupsCount == 0)
			{
				beforeWorldRank = trophies.worldPlayers;
				beforeNationalRank = trophies.nationalPlayers;
			}
			else
			{
				beforeWorldRank = trophies.worldRank;
				beforeNationalRank = trophies.nationalRank;
			}

			// The order matters: the time upload, then the save file, then a second refresh that
			// yields the after ranks, then the fuel grant that depends on the new cup count.
			yield return UploadTime(track, totalMilliseconds, splits, rewards, ghost);
			yield return UploadSaveFile();
			yield return UpdateTrophiesPosition();

			yield return NewPlayerFuel(beforeCupsCount, afterCupsCount);

			overlay.HideLoading();

			// Re-read after the uploads, so a rank of 1 here means the new lap holds the national
			// or world best.
			trackStatistic = GameSettings.settings.getTrackStatistic(sceneName);

			// Save it if the track conditions are met
			SaveShadowCar(trackStatistic.NationalRank == 1, trackStatistic.WorldRank == 1);
		}

		// Update latest trophies status
		trophies = GameSettings.settings.getTrophiesPositions();
		// A zero before rank, meaning no rank yet, is replaced by the player total, so rank
		// changes show as climbing from last place.
		beforeWorldRank = beforeWorldRank == 0 ? trophies.worldPlayers : beforeWorldRank;
		beforeNationalRank = beforeNationalRank == 0 ? trophies.nationalPlayers : beforeNationalRank;

		uint afterWorldRank = trophies.worldRank;
		uint afterNationalRank = trophies.nationalRank;

		// Populate results view with data
		PopulateRaceStatsWithData(
			beforeTrackNationRank,
			beforeTrackWorldRank
		);

		// Process achievements with the race data
		if (isValidTime)
		{
			var data = new FinishedRaceData{
				TopSpeed = (ushort) GameSettings.settings.ActualStats.TopSpeedInKmh,
				penalties = new Penalty.PenaltyTime(RaceTimeController.penalties),
				reactionTime = GameSettings.settings.ActualStats.StartReaction,
			};

			for ( int i = 0; i < achievements.Count; i++)
			{
				// Each achievement is processed in turn and waited on before the next one starts.
				yield return achievements[i].process(data);
			}
		}

		if (showSaveOptions && null != saveOptions) {
			saveOptions.SetActive(true);
		}

		SetCamera();
		yield return new WaitForSeconds(waitAfterFade);

		raceTimes.SetActive(false);
		overlay.FadeOut();

		do	{
			yield return null;
		} while (overlay.FadeInProgress);
		overlay.gameObject.SetActive(false);

		OnRaceEnd(new RaceEndEventArgs(
			new TrackTime(beforeTime),
			new TrackTime(afterTime),
			isValidTime,
			newBestTime,
			new TrackRank(beforeWorldRank),
			new TrackRank(afterWorldRank),
			new TrackRank(beforeNationalRank),
			new TrackRank(afterNationalRank),
			trophies.worldPlayers,
			trophies.nationalPlayers,
			player.GetNationality().flag,
			beforeCupsCount,
			afterCupsCount,
			beforeCoinsCount,
			afterCoinsCount
		));
	}

	/// <summary>
	/// Logs every milestone crossed in one step; for example, going from 3 to 9 cups logs 4th and
	/// 8th together.
	/// </summary>
	void LogTrophyProgress(uint beforeCount, uint afterCount) {
		if (beforeCount < 1 && 1 <= afterCount) {
			progress.Log("1stTrophy");
		}
		if (beforeCount < 2 && 2 <= afterCount) {
			progress.Log("2ndTrophy");
		}
		if (beforeCount < 3 && 3 <= afterCount) {
			progress.Log("3rdTrophy");
		}
		if (beforeCount < 4 && 4 <= afterCount) {
			progress.Log("4thTrophy");
		}
		if (beforeCount < 8 && 8 <= afterCount) {
			progress.Log("8thTrophy");
		}
		if (beforeCount < 16 && 16 <= afterCount) {
			progress.Log("16thTrophy");
		}
		if (beforeCount < 32 && 32 <= afterCount) {
			progress.Log("32thTrophy");
		}
	}

	/// <summary>
	/// No stored time is held as zero or less; IsBetterTime alone returns false in that case, which
	/// is why the two are used together.
	/// </summary>
	bool IsFirstTime()
	{
		return GameSettings.settings.Stats.RoundTime <= 0;
	}

	bool IsBetterTime()
	{
		return GameSettings.settings.ActualStats.RoundTime < GameSettings.settings.Stats.RoundTime;
	}

	string EncodeShadowCar()
	{
		return gameObject.GetComponent<CarDataCollector>().EncodeCollection(analytics);
	}

	/// <summary>
	/// The player best copy is always saved; the same collection is saved again under the national
	/// and world best ids when those records were set.
	/// </summary>
	void SaveShadowCar(bool isNationalRecord, bool isWorldRecord)
	{
		var collector = gameObject.GetComponent<CarDataCollector>();
		collector.SetCollectionId(ShadowTypeTranslation.Translate(ShadowType.PlayerBest));
		collector.SaveCollection();

		if (isNationalRecord)
		{
			collector.SetCollectionId(ShadowTypeTranslation.Translate(ShadowType.NationalBest));
			collector.SaveCollection();
		}

		if (isWorldRecord)
		{
			collector.SetCollectionId(ShadowTypeTranslation.Translate(ShadowType.WorldBest));
			collector.SaveCollection();
		}
	}

	/// <summary>
	/// After this copy, IsBetterTime returns false for the same lap.
	/// </summary>
	public void SaveActualTime(){
		GameSettings.settings.Stats = GameSettings.settings.ActualStats;
		GameSettings.settings.save(GameSettings.settings.Stats);
	}

	/// <summary>
	/// A disqualification takes precedence over a new personal record.
	/// </summary>
	protected void SetStatusMessage(){
		if (falseTime)
		{
			raceStats.SetRaceStatusLabel(RaceStatusMessage.labelEmpty);
			raceStats.SetRaceStatusMessage(RaceStatusMessage.disqualification);
		}
		else if (IsBetterTime() || IsFirstTime())
		{
			raceStats.SetRaceStatusLabel(RaceStatusMessage.labelNew);
			raceStats.SetRaceStatusMessage(RaceStatusMessage.personalRecord);
		}
		else {
			raceStats.SetRaceStatusLabel(RaceStatusMessage.labelEmpty);
			raceStats.SetRaceStatusMessage(RaceStatusMessage.raceCompleted);
		}
	}

	protected void PopulateRaceStatsWithData(uint nationalRank, uint worldRank)
	{
		var beforeTime = TrackTime.createFromTimeSpan(ParseTime(GameSettings.settings.Stats.RoundTime));
		var afterTime = TrackTime.createFromTimeSpan(ParseTime(GameSettings.settings.ActualStats.RoundTime));

		raceStats.SetTimes(beforeTime, afterTime, falseTime);
		raceStats.SetReaction(GameSettings.settings.ActualStats.StartReaction);

		var speedUnit = ((DashBoard.Unit) GameSettings.settings.Options.speedUnit).ToString();
		raceStats.SetTopSpeed(GameSettings.settings.ActualStats.TopSpeed, SpeedUnitBehaviour.labels[speedUnit]);

		raceStats.SetTotalPenalty(RaceTimeController.penalties);

		// - State Message - //
		SetStatusMessage();

		// && binds tighter than ||, so the current lap is used when it is valid and faster, or
		// when there is no earlier time; for example, a disqualified first lap still becomes the
		// reference.
		var bestTime = !falseTime && afterTime.CompareTo(beforeTime) == -1 || beforeTime.IsEmpty() ? afterTime : beforeTime;
		var nextTrophy = race.getTrophyTimes().nextTrophy(bestTime);

		raceStats.SetNextGoal(nextTrophy.time);

		// Here the track key comes from the round id, whereas EndRaceProcedure uses the active
		// scene name.
		var scene = GameSettings.settings.Round.Id;
		var trackStatistic = GameSettings.settings.getTrackStatistic(scene);

		raceStats.SetNationalRank(new TrackRank(nationalRank), new TrackRank(trackStatistic.NationalRank));
		raceStats.SetWorldRank(new TrackRank(worldRank), new TrackRank(trackStatistic.WorldRank));
	}

	/// <summary>
	/// A serialization failure is logged, and the resulting empty byte array skips the cloud upload
	/// without ending the race sequence.
	/// </summary>
	protected IEnumerator UploadSaveFile() {
		var tracks = race.tracksList.getEnabledLeaderboardTracks();
		byte[] bytes = new byte[0];

		try	{
			var file = SaveFile.FromLocalFiles(tracks);
			var serializer = SaveFileSerializer.Default(tracks);
			bytes = serializer.serialize(file);
		} catch (System.Exception exception) {
			analytics.LogException(exception.Message, false);
		}

		if (bytes.Length == 0)
		{
			yield return null;
		}
		else
		{
			yield return cloud.StoreSaveFile(bytes);
		}
	}

	/// <summary>
	/// Waits until an upload succeeds. Each error asks the user to retry, and declining gives up
	/// the upload and ends this wait.
	/// </summary>
	protected IEnumerator UploadTime(TrackData track, long totalMilliseconds, long[] splits, TrophyData[] rewards, string ghost) {
		// Reset first, so a completion left over from an earlier upload cannot end this wait at
		// once.
		uploadTimeDone = false;
		currentTime = new TimeUploader(track, totalMilliseconds, splits, rewards, ghost);
		TryUploadTime();
		do {
			yield return null;
		} while (!uploadTimeDone);
	}

	/// <summary>
	/// Each attempt starts a new leaderboard coroutine, with both callbacks bound to this instance.
	/// </summary>
	protected void TryUploadTime() {
		StartCoroutine(
			leaderboard.UploadTime(
				currentTime.track,
				currentTime.totalMilliseconds,
				currentTime.splits,
				currentTime.rewards,
				currentTime.ghost,
				OnUploadTimeDone,
				OnUploadTimeError
			)
		);
	}

	protected void OnUploadTimeDone() {
		uploadTimeDone = true;
	}

	/// <summary>
	/// Choosing yes starts a new upload with the same stored TimeUploader. Choosing no ends the
	/// wait without the upload.
	/// </summary>
	protected void OnUploadTimeError(int code) {
		popups.OpenConfirm(
			"Lost connection to the server. Try uploading your time again.",
			// yes => again
			() => TryUploadTime(), () => { uploadTimeDone = true; }
		);
		analytics.LogException("Failed to upload new time " + code, false);
	}

	/// <summary>
	/// Positions are saved only on an OK response, but done is set either way, so a failed request
	/// leaves the old positions in place and still ends the wait.
	/// </summary>
	protected IEnumerator UpdateTrophiesPosition() {
		var done = false;
		server.TrophiesPosition(response => {
			if (response.code == ResponseCode.OK)
			{
				var data = JsonUtility.FromJson<TrophiesPositionResponseData>(response.body);

				var trophies = new TrophiesPositions();
				trophies.worldRank = data.world_position;
				trophies.nationalRank = data.national_position;
				trophies.worldPlayers = data.world_players;
				trophies.nationalPlayers = data.national_players;

				GameSettings.settings.save(trophies);
			}
			done = true;
		});
		do {
			yield return null;
		} while (!done);
	}

	/// <summary>
	/// Grants new-player fuel only when this race took the cup count from below 2 to 2 or more; the
	/// listener is replaced first, so only this wait reacts.
	/// </summary>
	public IEnumerator NewPlayerFuel(uint trophiesBefore, uint trophiesAfter) {
		if (trophiesBefore < 2 && 2 <= trophiesAfter)
		{
			var done = false;
			fuelInitializer.OnFuelInitialized.RemoveAllListeners();
			fuelInitializer.OnFuelInitialized.AddListener(() => {
				done = true;
			});
			fuelInitializer.NewPlayer();
			do {
				yield return null;
			} while (!done);
		}

		yield return null;
	}

	/// <summary>
	/// A response other than CREATED is only logged; the wait still ends and the sequence
	/// continues.
	/// </summary>
	public IEnumerator UploadRoomTime(TrackTime raceTime, long[] splits, string ghost) {
		var done = false;
		var roomId = multiplayer.GetRoomId();
		server.RoomRaceTime(roomId, raceTime.ToMilliseconds(), splits, ghost, response => {
			if (response.code != ResponseCode.CREATED)
			{
				analytics.LogException("Failed to upload room time " + response.code, false);
			}
			done = true;
		});
		do {
			yield return null;
		} while (!done);
	}

	/// <summary>
	/// Replaces any earlier listener, so completion ends only this wait.
	/// </summary>
	public IEnumerator DownloadRoomTimes() {
		var done = false;
		downloader.OnTimesFetched.RemoveAllListeners();
		downloader.OnTimesFetched.AddListener(() => {
			done = true;
		});
		downloader.FetchTimes();
		do {
			yield return null;
		} while (!done);
	}

	/// <summary>
	/// Polls the finisher's finished flag once per frame.
	/// </summary>
	public IEnumerator FinishRoom() {
		finisher.FinishRoom();
		do {
			yield return null;
		} while (!finisher.finished);
	}
}
