/*
 * Signs the player in, registers new players, copies their profile and track statistics from the
 * server into local settings, and then opens the next scene. Start begins Google Play sign-in. A
 * known account goes straight to InitPlayer, while an unknown one passes through the account-link
 * offer or the country and nickname popups and CreatePlayer. InitPlayer decodes the player and
 * requests intro data. SyncLocalFiles then runs one-time migrations, checks the game version,
 * saves statistics and profile, builds the global state objects and starts DoIntro. Each step runs
 * in a server callback, so fields such as id, nickname, deviceId and save carry state from one
 * step to the next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using NordaVel;
using NordaVel.Saves;
using NordaVel.Customizations;
using Tracking;

public class IntroScreenBehaviour : MonoBehaviour {

    /// <summary>
    /// Name of the scene DoIntro loads in the background and activates once both loading and the
    /// benchmark are done.
    /// </summary>
    public string levelAfterIntro;

	public TracksListBehaviour tracksList;
	public RewardsListBehaviour rewardsList;
	public DifficultiesBehaviour difficultiesList;

	public PopupsBehaviour popups;
	public NationalityPopupBehaviour countrySelector;
	public NicknamePopupBehaviour nicknameSelector;
	public BasePopupBehaviour googlePlayFailed;
	public LinkAccountsPopupBehaviour linkAccountOffer;
	public BasePopupBehaviour serverMaintenance;

	public AnalyticsInitializer tracker;
	public FuelInitializerBehaviour fuelInitializer;
	public OneSignalBehaviour onesignal;
    public CustomizationDatabase customizations;
    public DecalsCollection decals;
    public DyesCollection dyes;

    public GameObject loadingIndicator;
    public BenchmarkBehaviour benchmark;

    /// <summary>
    /// Profile decoded from the server's base64 save. It is null when reading failed, and then
    /// SyncLocalFiles carries over no old top speed or start reaction values.
    /// </summary>
    protected SaveFile save;
    /// <summary>
    /// Scene load started by DoIntro, held with activation off until it is ready.
    /// </summary>
    protected AsyncOperation loading;

    protected Api server;
    protected Analytics analytics;
    protected PreferenceStorage prefs;
    protected GameProgress progress;
    protected string deviceId;
    protected string id;
    protected string nickname;
    protected uint countryId;

    /// <summary>
    /// Player values copied from the server response in InitPlayer and handed on to
    /// PlayerState.CreateFromServer in SyncLocalFiles.
    /// </summary>
    protected uint[] unlocked_difficulties;
    protected int points;
    protected int max_points;
    protected uint races;

    protected uint wins;
    protected uint wins_in_row;
    protected uint max_wins_in_row;

    /// <summary>
    /// Set only by CreatePlayer. The migrations read it to mark their keys as done instead of
    /// changing settings for a fresh account.
    /// </summary>
    protected bool isNewPlayer;

    /// <summary>
    /// Start times in seconds since startup, keyed by step name, used to report how long each
    /// startup step took.
    /// </summary>
    protected Dictionary<string, float> timings;

    /// <summary>
    /// Handlers are subscribed here, before Start begins sign-in, so the country and nickname
    /// popups can report back into the registration flow.
    /// </summary>
    void Awake() {
        this.server = NordaVel.Engine.Singleton<Api>.GetInstance();
        this.prefs = new PlayerPreferences();

		countrySelector.OnCountrySelected += CountrySelected;
		nicknameSelector.OnNicknameSelected += NicknameSelected;

        timings = new Dictionary<string, float>();
    }

    /// <summary>
    /// Reads analytics from the tracker and then begins sign-in. The loading indicator stays on
    /// until a popup or the scene change takes over.
    /// </summary>
    void Start() {
		analytics = tracker.analytics;
        progress = new GameProgress(prefs, analytics);
        LogGameProgress("newUsers");

        isNewPlayer = false;

        //Showing indicator for initialization time
        loadingIndicator.SetActive(true);

        //Initializing player data
        id = string.Empty;
        nickname = string.Empty;
        deviceId = string.Empty;

        InitializeGooglePlay();
    }

    //### Progress tracking

    void LogGameProgress(string action) {
        progress.Log(action);
    }

    //### Migration

    void MigrateLocalFiles(string profileId) {
        // Guarded by a preference key so it runs at most once. A new player only gets the key
        // marked. An existing player has the old per-track statistics, best-lap car data, profile,
        // options and trophy positions deleted before the key is set, and the server data written
        // later in SyncLocalFiles rebuilds them.
        string key = "0.50_CLEAR_LOCAL_FILES";

        if (isNewPlayer) {
            this.prefs.SetBool(key, true);
            this.prefs.Save();
            return;
        }

        if (!this.prefs.GetBool(key)) {
            //deleting obsolete race statistic and local scores files
            foreach (TrackData track in tracksList.tracks) {
                Statistic file = new Statistic(track.scene);
                GameSettings.settings.delete(file);

                CarDataCollection collection = new CarDataCollection();
                string collectionId = ShadowTypeTranslation.Translate(ShadowType.PlayerBest);
                collection.SetCollectionId(track.scene, collectionId);
                GameSettings.settings.delete(collection);
            }

            Profile profile = new Profile(profileId);
            GameSettings.settings.delete(profile);

            GameSettings.settings.delete(GameOptions.Defaults());
            GameSettings.settings.delete(GameplayOptions.Defaults());
            GameSettings.settings.delete(new TrophiesPositions());

            this.prefs.SetBool(key, true);
            this.prefs.Save();
        }
    }

    /// <summary>
    /// Same once-only pattern: existing players get the ghost setting reset to its initial value,
    /// and the gameplay options are saved.
    /// </summary>
    void MigrateGhostOptions() {
        string key = "0.51_ENABLE_ALL_GHOSTS";

        if (isNewPlayer) {
            this.prefs.SetBool(key, true);
            this.prefs.Save();
            return;
        }

        if (!this.prefs.GetBool(key)) {
            GameSettings.settings.Gameplay.ghosts = GhostSetting.initial;
            GameSettings.settings.save(GameSettings.settings.Gameplay);

            this.prefs.SetBool(key, true);
            this.prefs.Save();
        }
    }

    /// <summary>
    /// Converts the stored sensitivity, treated as a fraction of the range from min to max, into
    /// the newer scale. For example, a stored 0.5 with min 0.5 and max 2.5 gives 0.5 + 0.5 * 2.0 =
    /// 1.5 before SteeringSensitivity.migrate. Each key gates one conversion, so two calls with
    /// different keys apply both conversions in call order.
    /// </summary>
    void MigrateSensitivityOptions(string key, float min, float max) {
        if (isNewPlayer) {
            this.prefs.SetBool(key, true);
            this.prefs.Save();
            return;
        }

        if (!this.prefs.GetBool(key)) {
            float old = GameSettings.settings.Options.sensitivity;
            float steering = min + old * (max - min);
            float fine = SteeringSensitivity.migrate(steering);

            GameSettings.settings.Options.UpdateSensitivity(fine);

            this.prefs.SetBool(key, true);
            this.prefs.Save();
        }
    }

    //### Logging into accout

    //Initializing Google Play on a device
    public void InitializeGooglePlay() {
        // On success the Google Play id and name are sent to the server and the account is looked
        // up. On failure the Google Play popup opens, which RetryGooglePlay and DeviceAccount
        // close again.
        StartTiming("GooglePlay");

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
            .Builder()
            .EnableSavedGames()
            .Build();

        // The platform is initialized and activated before Social.localUser is used, so
        // authentication goes through Google Play.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) => {
            if (success) {
                this.id = Social.localUser.id;
                this.nickname = Social.localUser.userName;

                server.SetExternalId(this.id);
                server.SetExternalNickname(this.nickname);

                GooglePlayAccount();
            } else {
                ShowGooglePlayFailedPopup();

                analytics.LogException("Failed to initialize Google Play", false);
            }

            LogTiming("GooglePlay");
        });
    }

    /// <summary>
    /// Repeats authentication without rebuilding the platform configuration, which
    /// InitializeGooglePlay already activated. Its timing is logged under its own name.
    /// </summary>
    public void RetryGooglePlay() {
        HideGooglePlayFailedPopup();

        StartTiming("GooglePlayRetry");

        Social.localUser.Authenticate((bool success) => {
            if (success) {
                this.id = Social.localUser.id;
                this.nickname = Social.localUser.userName;

                server.SetExternalId(this.id);
                server.SetExternalNickname(this.nickname);

                GooglePlayAccount();
            } else {
                ShowGooglePlayFailedPopup();

                analytics.LogException("Failed to retry initialize Google Play", false);
            }

            LogTiming("GooglePlayRetry");
        });
    }

    /// <summary>
    /// Falls back to the device identifier as the external id, and AuthDevice then decides between
    /// loading the player and registering a new one. Setting deviceId also makes CreatePlayer
    /// register a device user instead of a Google Play user.
    /// </summary>
    public void DeviceAccount() {
        HideGooglePlayFailedPopup();

        StartTiming("AuthDevice");

        this.deviceId = SystemInfo.deviceUniqueIdentifier;
        this.server.SetExternalId(this.deviceId);
        this.server.GetDevicePlayer(this.deviceId, AuthDevice);
    }

    /// <summary>
    /// OK loads the player. BAD_REQUEST means no player exists for this device and starts
    /// registration. Maintenance returns before the timing is logged.
    /// </summary>
    protected void AuthDevice(Response response) {
        if (response.code == ResponseCode.OK) {
            InitPlayer(response);
        } else if (response.code == ResponseCode.BAD_REQUEST) {
            AskForCountry();
        } else if (response.code == ResponseCode.SERVICE_UNAVAILABLE) {
            ShowMaintenance();

            return;
        } else {
            ShowConnectionFailedPopup();

            analytics.LogException("Failed to authorize device " + response.code, false);
        }

        LogTiming("AuthDevice");
    }

    public void GooglePlayAccount() {
        StartTiming("AuthPlayer");

        server.GetGooglePlayPlayer(this.id, AuthPlayer);
    }

    /// <summary>
    /// BAD_REQUEST means there is no player for this Google Play id, so a player tied to this
    /// device is looked for before a new one is registered.
    /// </summary>
    protected void AuthPlayer(Response response) {
        if (response.code == ResponseCode.OK) {
            InitPlayer(response);
        } else if (response.code == ResponseCode.BAD_REQUEST) {
            CheckDeviceProfile();
        } else if (response.code == ResponseCode.SERVICE_UNAVAILABLE) {
            ShowMaintenance();

            return;
        } else {
            Debug.Log(response.body);
            ShowConnectionFailedPopup();

            analytics.LogException("Failed to authorize player " + response.code, false);
        }

        LogTiming("AuthPlayer");
    }

    /// <summary>
    /// If the device already has a player, the link popup shows both nicknames. Accepting links the
    /// device player to the Google Play id, and cancelling starts a fresh registration, as does any
    /// failed device lookup. Listeners are cleared first so a reopened popup does not also fire
    /// earlier handlers.
    /// </summary>
    protected void CheckDeviceProfile() {
        string id = SystemInfo.deviceUniqueIdentifier;
        server.GetDevicePlayer(id, (Response device) => {
            if (device.code == ResponseCode.OK) {
                CreateUserResponseData data = JsonUtility.FromJson<CreateUserResponseData>(device.body);

                this.linkAccountOffer.OnCancel.RemoveAllListeners();
                this.linkAccountOffer.OnCancel.AddListener(() => {
                    AskForCountry();
                });

                this.linkAccountOffer.OnAccept.RemoveAllListeners();
                this.linkAccountOffer.OnAccept.AddListener(() => {
                    LinkAccounts(data.id, this.id);
                });

                this.linkAccountOffer.SetAccounts(data.nickname, this.nickname);
                this.linkAccountOffer.Open();

                loadingIndicator.SetActive(false);
            } else {
                AskForCountry();
            }
        });
    }

    /// <summary>
    /// id is the device player's server id and gid is the Google Play id. The indicator stays on
    /// until the link result leads to a popup or the intro.
    /// </summary>
    protected void LinkAccounts(int id, string gid) {
        loadingIndicator.SetActive(true);

        server.LinkAccounts(id, gid, AccountsLinked);
    }

    /// <summary>
    /// A successful link answers CREATED, which InitPlayer also accepts. The local device-account
    /// profile is deleted only after InitPlayer has started with the linked player.
    /// </summary>
    protected void AccountsLinked(Response response) {
        if (response.code == ResponseCode.CREATED) {
            InitPlayer(response);
            DeleteDeviceAccountFiles();
        } else if (response.code == ResponseCode.SERVICE_UNAVAILABLE) {
            ShowMaintenance();
        }else {
            ShowConnectionFailedPopup();

            analytics.LogException("Failed to link accounts " + response.code, false);
        }
    }

    protected void DeleteDeviceAccountFiles() {
        GameSettings.settings.DeleteDeviceAccountProfile();
    }

    //### New player registration

    protected void AskForCountry() {
        // Hides the indicator because the flow now waits on the player's input.
        loadingIndicator.SetActive(false);
        countrySelector.Open();
    }

    /// <summary>
    /// Stores the chosen country and moves on to the nickname step. The country is sent only when
    /// the player is created.
    /// </summary>
    protected void CountrySelected(uint countryId) {
        LogGameProgress("countrySelected");

        this.countryId = countryId;

        AskForNickname();
    }

    /// <summary>
    /// Prefills the popup with the current nickname. That is the Google Play user name when signed
    /// in that way, and empty for a device account.
    /// </summary>
    protected void AskForNickname() {
        nicknameSelector.SetNickname(this.nickname);
        nicknameSelector.Open();
    }

    protected void NicknameSelected(string nickname) {
        this.nickname = nickname;

        CreatePlayer();
    }

    /// <summary>
    /// An empty deviceId means the player came through Google Play, so the account is created under
    /// the Google Play id; otherwise it is created under the device identifier. Tracks already
    /// unlocked locally are sent along with the request.
    /// </summary>
    protected void CreatePlayer() {
        isNewPlayer = true;

        uint[] unlockedTracks = tracksList
            .getUnlockedTracks()
            .Select(x => (uint)x.id)
            .ToArray();

        if (string.IsNullOrEmpty(deviceId)) {
            server.CreateUser(
                this.id,
                this.nickname,
                this.countryId,
                unlockedTracks,
                PlayerCreated
            );
        } else {
            server.CreateDeviceUser(
                this.deviceId,
                this.nickname,
                this.countryId,
                unlockedTracks,
                PlayerCreated
            );
        }

        loadingIndicator.SetActive(true);
    }

    /// <summary>
    /// CONFLICT reopens the nickname popup in its conflict state and waits for a new
    /// NicknameSelected. Every other code goes to InitPlayer, which handles failures itself.
    /// </summary>
    protected void PlayerCreated(Response response) {
        if (response.code == ResponseCode.CONFLICT) {
            loadingIndicator.SetActive(false);

            nicknameSelector.SetNicknameConflict();
            nicknameSelector.Open();

            return;
        }

        InitPlayer(response);
    }

    //### Importing data

    protected void InitPlayer(Response response) {
        // Shared by sign-in, linking and creation. It accepts OK or CREATED, copies the player's
        // id and country into settings, keeps the counters for SyncLocalFiles and decodes the
        // saved profile before asking the server for intro data.
        if (response.code == ResponseCode.SERVICE_UNAVAILABLE) {
            ShowMaintenance();

            return;
        }else if (response.code != ResponseCode.OK && response.code != ResponseCode.CREATED) {
            ShowConnectionFailedPopup();

            analytics.LogException("Failed to initialize player " + response.code, false);

            return;
        }

        CreateUserResponseData importedData = JsonUtility.FromJson<CreateUserResponseData>(response.body);
        GameSettings.settings.PlayerId = (uint)importedData.id;
        GameSettings.settings.NationId = (uint)importedData.country;

        // Local time with its UTC offset, in ISO 8601 style, sent to the server with the intro
        // request.
        string now = System.DateTime.Now.ToString("yyyy-MM-dd\"T\"HH:mm:sszzz");

        this.nickname = importedData.nickname;

        this.unlocked_difficulties = importedData.unlocked_difficulties;
        this.points = importedData.points;
        this.max_points = importedData.max_points;
        this.races = importedData.races;

        wins = importedData.wins;
        wins_in_row = importedData.wins_in_row;
        max_wins_in_row = importedData.max_wins_in_row;

        // Decoded before the intro request so SyncLocalFiles can take old values from it.
        this.save = LoadSaveFile(importedData.profile);

        StartTiming("UserIntro");

        server.UserIntro(importedData.id, now, SyncLocalFiles);
    }

    /// <summary>
    /// Second half of the import, run when the intro request answers. The migrations run before any
    /// server data is written below. An outdated game version stops here with an update popup,
    /// before any statistics are changed.
    /// </summary>
    protected void SyncLocalFiles(Response response) {
        LogTiming("UserIntro");

        if (response.code == ResponseCode.SERVICE_UNAVAILABLE) {
            ShowMaintenance();

            return;
        }

        if (response.code != ResponseCode.OK) {
            ShowConnectionFailedPopup();

            analytics.LogException("Failed to sync local files " + response.code, false);
            return;
        }

        MigrateLocalFiles(this.id);
        MigrateGhostOptions();
        MigrateSensitivityOptions("1.00_SENSITIVITY_OPTIONS", 0.5f, 2.5f);
        MigrateSensitivityOptions("1.0.4_SENSITIVITY_OPTIONS", 1.5f, 3.0f);

        UserIntroResponseData userData = JsonUtility.FromJson<UserIntroResponseData>(response.body);
        if (!userData.IsGameVersionCurrent()) {
            string message = "New version is available. Please update the game.";
            popups.OpenGameUpdate(message, OpenStorePage, Quit);
            return;
        }

        StartTiming("SyncLocalFiles");

        // Starts from the tracks unlocked locally. Tracks the server marks unlocked are added
        // below without duplicates.
        List<int> availableTracks = tracksList
            .getUnlockedTracks()
            .Select(x => x.id)
            .ToList();

        bool hasRoundTime = false;
        // For each track the server returns, its records, player time, ranks and split gaps
        // replace the local statistic.
        foreach (UserIntroTracksResponseData trackData in userData.tracks) {
            TrackData track = tracksList.getTrack(trackData.id);
            Statistic statistic = GameSettings.settings.getTrackStatistic(track.scene);

            statistic.WorldRecord = TrackTime.createFromMilliseconds(trackData.world_record).seconds;
            statistic.NationalRecord = TrackTime.createFromMilliseconds(trackData.national_record).seconds;

            TrackTime roundTime = TrackTime.createFromMilliseconds(trackData.player.time);
            TrackRank worldRank = new TrackRank(trackData.player.world_position);
            TrackRank nationalRank = new TrackRank(trackData.player.national_position);

            statistic.RoundTime = roundTime.seconds;
            statistic.WorldRank = worldRank.GetValue();
            statistic.NationalRank = nationalRank.GetValue();

            // Becomes true once any track has a non-empty player time, and stays true for the rest
            // of the loop; it feeds the progress milestones.
            hasRoundTime = hasRoundTime || !roundTime.IsEmpty();

            // Server split times are zero-based while gaps are stored from 1, so split_times[0]
            // becomes gap 1 and split_times[1] becomes gap 2.
            for (int i = 0; i < trackData.player.split_times.Length; i++) {
                long milliseconds = trackData.player.split_times[i];
                TrackTime gap = TrackTime.createFromMilliseconds(milliseconds);
                statistic.SetGapTime(i + 1, gap.seconds);
            }

            if (trackData.unlocked && !availableTracks.Contains(trackData.id)) {
                availableTracks.Add(trackData.id);
            }

            // Top speed and start reaction come from the decoded save, since the intro data sets
            // neither. Without a save they keep whatever the statistic already holds.
            if (this.save != null) {
                Statistic old = this.save.GetStatistic(track.scene);
                if (old != null) {
                    statistic.TopSpeed = old.TopSpeed;
                    statistic.StartReaction = old.StartReaction;
                }
            }

            GameSettings.settings.save(statistic);
        }

        Trophies trophies = Trophies.CreateFromServer(userData.trophies);

        GameSettings.settings.Profile.Currency = userData.coins;
        GameSettings.settings.Profile.UnlockedTracks = availableTracks.ToArray();
        GameSettings.settings.Profile.ShowAdverts = userData.show_adverts;
        GameSettings.settings.save(GameSettings.settings.Profile);

        // Bonus amounts for five consecutive days, in order.
        GameSettings.settings.dailyBonuses = new uint[] {
            userData.daily_bonus_config.day_1,
            userData.daily_bonus_config.day_2,
            userData.daily_bonus_config.day_3,
            userData.daily_bonus_config.day_4,
            userData.daily_bonus_config.day_5
        };

        // The account age passed here is the server's now minus its registration time. Player,
        // fuel and free-coin state all receive the current realtimeSinceStartup as well.
        PlayerState.CreateFromServer(
            this.nickname,
            this.unlocked_difficulties, this.points, this.max_points, this.races,
            this.wins, this.wins_in_row, this.max_wins_in_row,
            userData.daily_bonus_count, userData.daily_bonus_value,
            trophies,
            userData.customizations.decals, userData.customizations.colors, userData.customizations.addons, userData.skins.GetSkins(),
            userData.now - userData.registered, Time.realtimeSinceStartup
        );
        FuelState.CreateFromServer(
            userData.fuel_init,
            userData.fuel_amount, userData.fuel_capacity, userData.free_fuel_after,
            Time.realtimeSinceStartup
        );
        FreeCoinsState.CreateFromServer(
            userData.free_coins_amount, userData.free_coins_after,
            Time.realtimeSinceStartup
        );
        Sales.CreateFromFiles(
            userData.sales_duration, userData.sales_after, userData.sales_custom_cooldown, userData.sales_random_cooldown,
            userData.sales_next_tier_chance
        );
        Session.CreateEmpty();

        LoadSkins();

        // Milestones already reached are logged only while progress is not yet marked synced, then
        // the mark is set.
        if (!progress.IsSynced()) {
            bool isFirstRace = GameSettings.settings.Profile.Tutorial.FirstLap();
            SyncGameProgress(isFirstRace, hasRoundTime, trophies.total);
            progress.Synced();
        }

        LogTiming("SyncLocalFiles");

        onesignal.Subscription(userData.user_id, userData.onesignal);

        // With at least two trophies and fuel not yet set up on the server, the fuel initializer
        // runs first and the intro starts from its event. Listeners are cleared so the intro is
        // not started twice.
        if (2 <= trophies.total && !userData.fuel_init) {
            fuelInitializer.OnFuelInitialized.RemoveAllListeners();
            fuelInitializer.OnFuelInitialized.AddListener(() => {
                StartCoroutine(DoIntro());
            });
            fuelInitializer.NewPlayer();
        } else {
            StartCoroutine(DoIntro());
        }
    }

    /// <summary>
    /// Logs every milestone at or below the given counts, not just the highest. For example, 5
    /// trophies logs the 1st to 4th trophy steps, and 20 also logs the 8th and 16th.
    /// </summary>
    protected void SyncGameProgress(bool hasRaceTutorial, bool hasRaceTime, uint trophies) {
        if (hasRaceTutorial) {
            LogGameProgress("mainMenu");
            LogGameProgress("raceTutorial");
        }

        if (hasRaceTime) {
            LogGameProgress("firstRaceTime");
        }

        if (1 <= trophies) {
            LogGameProgress("1stTrophy");
        }
        if (2 <= trophies) {
            LogGameProgress("2ndTrophy");
        }
        if (3 <= trophies) {
            LogGameProgress("3rdTrophy");
        }
        if (4 <= trophies) {
            LogGameProgress("4thTrophy");
        }
        if (8 <= trophies) {
            LogGameProgress("8thTrophy");
        }
        if (16 <= trophies) {
            LogGameProgress("16thTrophy");
        }
        if (32 <= trophies) {
            LogGameProgress("32thTrophy");
        }
    }

    /// <summary>
    /// Decodes the base64 text and reads it against the enabled leaderboard tracks. Any exception
    /// from reading gives null, which SyncLocalFiles treats as no save.
    /// </summary>
    public SaveFile LoadSaveFile(string base64save) {
        List<TrackData> tracks = tracksList.getEnabledLeaderboardTracks();

        byte[] binarySave = Convert.FromBase64String(base64save);

        try {
            return ReadSaveFile(binarySave, tracks);
        } catch (Exception) {
            return null;
        }
    }

    /// <summary>
    /// Unity stops load progress at 0.9 while activation is held back. The loop therefore waits for
    /// 0.9 and for the benchmark to finish before letting the scene switch. The do-while always
    /// yields at least one frame.
    /// </summary>
    public IEnumerator DoIntro() {
        loading = SceneManager.LoadSceneAsync(levelAfterIntro);
        loading.allowSceneActivation = false;

        do {
            yield return null;
        } while (loading.progress < 0.9f || benchmark.IsRunning);

        loading.allowSceneActivation = true;
    }

    /// <summary>
    /// Resolves the chosen decal, colors and addon of the car body, helmet and wheels into the
    /// shader, textures and colors stored on the player state.
    /// </summary>
    protected void LoadSkins() {
        PlayerState player = PlayerState.GetInstance();
        Customization skins = player.GetSkins();

        player.skinsTextures.carBody.shader = decals.GetDecalShader(skins.carBody.decal);
        player.skinsTextures.carBody.decal = customizations.GetDecalTexture(skins.carBody.decal);
        player.skinsTextures.carBody.colors = dyes.GetColors(skins.carBody.colors);
        player.skinsTextures.carBody.addon = customizations.GetAddonTexture(skins.carBody.addon);

        player.skinsTextures.helmet.shader = decals.GetDecalShader(skins.helmet.decal);
        player.skinsTextures.helmet.decal = customizations.GetDecalTexture(skins.helmet.decal);
        player.skinsTextures.helmet.colors = dyes.GetColors(skins.helmet.colors);
        player.skinsTextures.helmet.addon = customizations.GetAddonTexture(skins.helmet.addon);

        player.skinsTextures.wheels.shader = decals.GetDecalShader(skins.wheels.decal);
        player.skinsTextures.wheels.decal = customizations.GetDecalTexture(skins.wheels.decal);
        player.skinsTextures.wheels.colors = dyes.GetColors(skins.wheels.colors);
        player.skinsTextures.wheels.addon = customizations.GetAddonTexture(skins.wheels.addon);
    }

    /// <summary>
    /// Offers the support page or quitting as the two popup actions.
    /// </summary>
    protected void ShowConnectionFailedPopup() {
        string message = "The connection to the server failed.";

        popups.OpenConfirm(message, OpenSupportPage, Quit);

        loadingIndicator.SetActive(false);
    }

    protected void ShowGooglePlayFailedPopup() {
        googlePlayFailed.Open();

        loadingIndicator.SetActive(false);
    }

    /// <summary>
    /// Turns the indicator back on because each caller starts a new request right after.
    /// </summary>
    protected void HideGooglePlayFailedPopup() {
        googlePlayFailed.Close();

        loadingIndicator.SetActive(true);
    }

    protected void ShowLoadSaveFailedPopup() {
        string message = "Loading of your profile failed.";

        popups.OpenConfirm(message, OpenSupportPage, Quit);
    }

	public void OpenSupportPage() {
		Application.OpenURL("http://www.game-support.example/support.php");
	}

    protected void OpenStorePage() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.GarriVan.RaceFormulaNations");
    }

    //### FORMAT

    public SaveFile ReadSaveFile(byte[] stream, List<TrackData> tracks) {
        // Reads from the start of the buffer with the default serializer for the given tracks;
        // StreamSaveFile does the reverse.
        SaveFileSerializer serializer = SaveFileSerializer.Default(tracks);
        return serializer.deserialize(
            stream,
            0 // offset
        );
    }

    public byte[] StreamSaveFile(SaveFile save, List<TrackData> tracks) {
        SaveFileSerializer serializer = SaveFileSerializer.Default(tracks);
        return serializer.serialize(save);
    }

    public SaveFile CreateLocalSaveFile(List<TrackData> tracks) {
        return SaveFile.FromLocalFiles(tracks);
    }

    //### Timings

    protected void StartTiming(string name) {
        // Starting a name again overwrites its earlier start time.
        if (timings.ContainsKey(name)) {
            timings[name] = Time.realtimeSinceStartup;
        } else {
            timings.Add(name, Time.realtimeSinceStartup);
        }
    }

    /// <summary>
    /// Milliseconds since StartTiming for the name: a start at 2.5 s and a call at 3.75 s give
    /// 1250. The name must have been started, otherwise the dictionary lookup throws.
    /// </summary>
    protected long GetTiming(string name) {
        float time = Time.realtimeSinceStartup - timings[name];

        return Convert.ToInt64(time * 1000);
    }

    protected void LogTiming(string name) {
        long time = GetTiming(name);

        analytics.LogIntroTiming(time, name);
    }

    /// <summary>
    /// Used for SERVICE_UNAVAILABLE responses, after which the sign-in flow goes no further.
    /// </summary>
    protected void ShowMaintenance() {
        loadingIndicator.SetActive(false);
        serverMaintenance.Open();
    }

    public void Quit() {
        Application.Quit();
    }
}
