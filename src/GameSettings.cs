/*
 * Keeps game-wide settings and per-track state on one persistent object and stores them per
 * profile. Options, Gameplay and Profile are built lazily from defaults, then replaced or merged
 * with whatever is stored. Entering a scene whose name starts with "track-" sets a new Round and
 * loads that track's saved statistic. save and load write ISaveable objects as binary files under
 * the profile's folder, with JSON variants on the same paths. Quitting can report a first-race
 * benchmark.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Text;
using NordaVel;
using Tracking;

public class GameSettings : MonoBehaviour
{
	private Statistic stats;

	private Statistic actualStats;

	private Profile profile;

	private Round round;

	private GameOptions options;

	private GameplayOptions gameplay;
	
	public uint[] dailyBonuses;
	
	public int performanceFps;
	
	/// <summary>
	/// The instance that Awake keeps alive; most members go through it rather than this, so calls
	/// on a duplicate still act on the persistent copy.
	/// </summary>
	public static GameSettings settings;

	public bool firstRaceFinished;
	
	public PlayerBehaviour player;
	
	public uint PlayerId;
	
	public uint NationId;
	
	/// <summary>
	/// Starts true, so OnApplicationQuit returns at once unless other code clears it.
	/// </summary>
	public bool firstRaceFinishedLogged = true;

	private void Awake()
	{
		// The first instance survives scene loads; any later copy destroys its own object.
		if (null == settings) {
			DontDestroyOnLoad (gameObject);
			settings = this;
		} else if (settings != this) {
			Destroy (gameObject);
		}

		// This also runs on a duplicate, so loading a track scene refreshes Round and Stats on the
		// persistent instance. Round must be set first because the Stats setter stamps its copy
		// with Round.Id.
		if (IsTrackScene()) {
			settings.Round = new Round (SceneManager.GetActiveScene ().name);
			settings.Stats = getTrackStatistic (settings.Round.Id);
		}
	}

	private void Start()
	{
		if (IsTrackScene())
		{
			ApplyOptions();
		}
	}

	public GameOptions Options {
		get {
			if (options == null) {
				// Defaults are built first because load needs a saveable object to derive the file
				// path from; a missing or unreadable file leaves the defaults in place.
				options = GameOptions.Defaults ();

				GameOptions storedOptions = load <GameOptions> (options);

				if (storedOptions != null) {
					options = storedOptions;
				}
			}

			return options;
		}
		set {
			options = value;
		}
	}

	public GameplayOptions Gameplay {
		get {
			if (gameplay == null) {
				gameplay = GameplayOptions.Defaults ();

				GameplayOptions storedOptions = load <GameplayOptions> (gameplay);

				if (storedOptions != null) {
					gameplay = storedOptions;
				}
			}

			return gameplay;
		}

		set {
			gameplay = value;
		}
	}

	public Statistic Stats {
		get {
			return stats;
		}
		set {
			// Copies the given values into a fresh Statistic keyed by the current Round's id
			// instead of keeping the given object, so Round must already be set.
			stats = new Statistic (Round.Id);
			stats.RoundTime = value.RoundTime;
			stats.StartReaction = value.StartReaction;
			stats.TopSpeed = value.TopSpeed;
			stats.WorldRank = value.WorldRank;
			stats.WorldRecord = value.WorldRecord;
			foreach (var timesDatum in value.GapTimes)
			{
				stats.SetGapTime(timesDatum.Key, timesDatum.Value);
			}
		}
	}

	public Statistic ActualStats {
		get {
			// Created on first access, and again after resetActualStatistic clears it.
			if (actualStats == null) {
				actualStats = new Statistic (Round.Id);
			}

			return actualStats;
		}
		set {
			actualStats = value;
		}
	}
	
	public Profile Profile 
	{
		get {
			if (profile == null) 
			{
				// Needs the player reference assigned. The field is set before load because
				// building the file path reads settings.Profile.Id again; with the field already
				// set, that nested read returns this profile instead of building another.
				Race.Player racePlayer = player.GetNewPlayer();
				
				profile = Profile.ProfileFromPlayer (racePlayer);

				Profile storedProfile = load <Profile> (profile);
				if (storedProfile != null) 
				{
					// Stored data is merged into the profile built from the player rather than
					// replacing it.
					profile.merge (storedProfile);
				}
			}
			
			return profile;
		}
	}

	public Round Round {
		get {
			return round;
		}
		set {
			round = value;
		}
	}

	public DashBoard.Unit SpeedUnit {
		get {
			return (DashBoard.Unit) Options.speedUnit;
		}
	}

	/// Saving & Loading

	private string getProfilePath() {
		string profile = settings.Profile.Id;

		return getProfileDirectoryPath(profile);
	}

	private string getDeviceAccountProfilePath()
	{
		string profile = SystemInfo.deviceUniqueIdentifier;

		return getProfileDirectoryPath(profile);
	}

	private string getProfileDirectoryPath(string profile)
	{
		// For example, a profile id of "abc" gives <persistentDataPath>/abc, created if absent, so
		// every path getter also makes sure the folder exists.
		string path = Path.Combine (Application.persistentDataPath, profile);

		if (!Directory.Exists (path)) {
			Directory.CreateDirectory (path);
		}

		return path;
	}

	public void DeleteDeviceAccountProfile()
	{
		var path = getDeviceAccountProfilePath ();
		// The path getter has just created the folder if it was missing, so the recursive delete
		// always finds a directory.
		Directory.Delete (path, true);
	}

	private string getFilePath(ISaveable saveableObject) {
		string path = Path.Combine (getProfilePath (), saveableObject.GetObjectId ());
		// Each object maps to <profile folder>/<object id>.dat; ChangeExtension replaces any
		// extension already in the id.
		return Path.ChangeExtension (path, "dat");
	}

	public void save(ISaveable saveableObject) {
		BinaryFormatter bf = new BinaryFormatter ();
		// File.Create overwrites any earlier save for the same object id.
		FileStream file = File.Create (getFilePath (saveableObject));
		
		try
		{
			bf.Serialize (file, saveableObject);
		}
		finally
		{
			file.Close ();
		}
	}

	public T load<T>(ISaveable saveableObject) {
		string path = getFilePath (saveableObject);

		if (!File.Exists (path)) {
			return default(T);
		}

		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Open (path, FileMode.Open);
		T obj;

		try
		{
			obj = (T) bf.Deserialize (file);
		}
		catch(System.Runtime.Serialization.SerializationException)
		{
			// A file that cannot be deserialized is deleted and treated as absent, so callers fall
			// back to their defaults; any other exception closes the file and propagates.
			file.Close ();
			delete<T> (saveableObject);

			return default(T);
		}
		catch(System.Exception)
		{
			file.Close ();
			throw;
		}

		file.Close ();
		
		return obj;
	}

	public void delete(ISaveable saveableObject) {
		delete<ISaveable> (saveableObject);
	}

	/// <summary>
	/// T is not used; the file is found from the object's id alone.
	/// </summary>
	public void delete<T>(ISaveable saveableObject) {
		string path = getFilePath (saveableObject);
		
		if (File.Exists(path)) {
			File.Delete (path);
		}
	}

	public void saveAsJson(ISaveable data) {
		// JSON goes to the same .dat path a binary save of the same object id would use, and write
		// errors are ignored.
		string path = getFilePath (data);
		string json = JsonUtility.ToJson (data);

		try {
			File.WriteAllText (path, json, Encoding.UTF8);
		}
		catch(System.Exception) {
			// noop
		}
	}


	public T loadFromJson<T>(ISaveable data) {
		string path = getFilePath (data);

		// A missing or unreadable file, or JSON that fails to parse, yields default(T).
		try {
			string json = File.ReadAllText (path, Encoding.UTF8);
			return JsonUtility.FromJson <T> (json);
		}
		catch(System.Exception) {
			// noop
		}

		return default(T);
	}

	public Statistic getTrackStatistic(string trackScene) {
		Statistic roundStats;
		// The new Statistic supplies the file path and is returned when nothing is stored; the two
		// methods below follow the same pattern.
		Statistic stats = new Statistic (trackScene);

		roundStats = this.load<Statistic> (stats);

		return (roundStats != null) ? roundStats : stats;
	}

	public TrophiesPositions getTrophiesPositions()
	{
		TrophiesPositions positions;
		TrophiesPositions trophiesPositions = new TrophiesPositions();

		positions = this.load<TrophiesPositions>(trophiesPositions);

		return (positions != null) ? positions : trophiesPositions;
	}

	public CarDataCollection getTrackGhost(string trackScene, ShadowType type) {
		CarDataCollection DataCollection;
		CarDataCollection ghost = new CarDataCollection();
		// The id combines the track scene with the translated shadow type, so each track and type
		// pair has its own file.
		ghost.SetCollectionId(trackScene, ShadowTypeTranslation.Translate(type));

		DataCollection = this.load<CarDataCollection> (ghost);

		return (DataCollection != null) ? DataCollection : ghost;
	}

	public Statistic resetActualStatistic() {
		// Clearing the field makes the ActualStats getter build a fresh Statistic for the current
		// Round.
		settings.ActualStats = null;

		return settings.ActualStats;
	}

	public void ApplyOptions()
	{
		settings.Options.ApplyOptions();
		settings.Gameplay.ApplyOptions();
	}

	protected bool IsTrackScene()
	{
		return SceneManager.GetActiveScene ().name.StartsWith ("track-");
	}

	private void OnApplicationQuit ()
	{
		if (firstRaceFinishedLogged)
		{
			return;
		}
		
		NordaVel.Benchmarks benchmarks = new NordaVel.Benchmarks ();

		// Benchmarks are read from JSON; when no copy is stored, a fresh object is checked, and
		// nothing is logged unless the first race was measured.
		NordaVel.Benchmarks benchmarksCopy = settings.loadFromJson<NordaVel.Benchmarks> (benchmarks);

		if (null != benchmarksCopy)
		{
			benchmarks = benchmarksCopy;
		}

		if (!benchmarks.IsFirstRaceMeasured ())
		{
			return;
		}

		// The benchmark is sent through the analytics of the AnalyticsInitializer found in the
		// loaded scenes.
		var analyticsInitializer = FindObjectOfType <AnalyticsInitializer> ();

		analyticsInitializer.analytics.LogFirstRaceBenchmark (
			benchmarks.preset.ToString(),
			benchmarks.firstRace,
			benchmarks.firstRaceFinished);
	}
}
