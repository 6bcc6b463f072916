/*
 * Serves as the scene-facing view of the player. In Awake it builds a Race.Player from the saved
 * profile, choosing the Google Play variant when the API is authenticated and the guest variant
 * otherwise. It also holds the PlayerState and FuelState singletons. Most properties read straight
 * through to these objects on every access. Unlock methods charge the price through player.pay and
 * then record the unlock. Changes held by the Race.Player reach the saved profile only when
 * Persist runs.
 */
using NordaVel;
using NordaVel.Adverts;
using NordaVel.Engine;
using UnityEngine;
using System.Collections.Generic;

public class PlayerBehaviour : MonoBehaviour
{
	public NationalitiesListBehaviour nationalities;
	public TracksListBehaviour tracksList;

	public int id;
	public uint nationalityId;

	/// <summary>
	/// Reads through to player each time, so values reflect the latest pay or addCurrency call.
	/// </summary>
	public uint trophies { get { return player.getCups (); } }
	public uint currency { get { return player.getCurrency (); } }
	public int[] unlockedTracks { get { return player.getUnlockedTracks (); } }

	public string nickname { get { return playerState.GetNickname (); } }
	public bool isOffline { get { return player.isOffline (); } }
	public bool isOnline { get { return !isOffline; } }

	/// <summary>
	/// True only when the player state reports a Google Play session.
	/// </summary>
	public bool achievements
	{
		get
		{
			return playerState.IsGooglePlay ();
		}
	}
		
	public Formula.Tutorial tutorial { get { return player.getTutorial (); } }
	public bool showAdverts { get { return player.getShowAdverts(); } }

	public TrackRank nationalRank
	{
		get
		{
			// Loads with a fresh default object; if the load yields null, an empty rank is
			// returned.
			TrophiesPositions trophiesPosition = GameSettings.settings.load<TrophiesPositions> (new TrophiesPositions ());

			if (trophiesPosition != null) {
				return new TrackRank (trophiesPosition.nationalRank);
			}

			return TrackRank.CreateEmpty ();
		}
	}

	public TrackRank worldRank {
		get {
			TrophiesPositions trophiesPosition = GameSettings.settings.load<TrophiesPositions>(new TrophiesPositions());

			if (trophiesPosition != null) {
				return new TrackRank (trophiesPosition.worldRank);
			}

			return TrackRank.CreateEmpty();
		}
	}

	private FuelState fuelState;
	private PlayerState playerState;
	private AdManager adverts;
	private Race.Player player;

	void Awake()
	{
		Profile profile = GameSettings.settings.Profile;
		nationalityId = GameSettings.settings.NationId;

		fuelState = FuelState.GetInstance ();
		playerState = PlayerState.GetInstance ();
		// Without a signed-in session the player is a guest.
		if (Singleton<Api>.GetInstance ().authenticated) {
			// Both branches take the same profile fields; trophies come from playerState, not the
			// profile.
			player = new Player.GooglePlayPlayer(
				profile.Currency, 
				playerState.GetTrophies(), 
				profile.UnlockedTracks, 
				profile.Tutorial, 
				profile.ShowAdverts
			);
		} else {
			player = new Player.GuestPlayer(
				profile.Currency, 
				playerState.GetTrophies(), 
				profile.UnlockedTracks, 
				profile.Tutorial, 
				profile.ShowAdverts
			);
		}

		adverts = Singleton<AdManager>.GetInstance();
		adverts.RegisterPlayer (this);
	}

	public Race.Player GetNewPlayer() {
		// Authentication is checked at call time, so the type can differ from the one built in
		// Awake.
		return Singleton<Api>.GetInstance ().authenticated ? GetNewGooglePlayPlayer () : GetNewGuestPlayer ();
	}

	public Race.Player getPlayer() { return player; }

	public TrackStats GetTrackStats(string trackScene) {
		Statistic statistic = GameSettings.settings.getTrackStatistic(trackScene);

		// A stored rank of 0 means unranked and maps to an empty TrackRank.
		return new TrackStats() {
			personalBest = statistic.RoundTime,
			nationalRank = 0u < statistic.NationalRank ? new TrackRank(statistic.NationalRank) : TrackRank.CreateEmpty(),
			worldRank = 0u < statistic.WorldRank ? new TrackRank(statistic.WorldRank) : TrackRank.CreateEmpty()
		};
	}

	public Nationality GetNationality()
	{
		return nationalities.getNationality(nationalityId);
	}

	public bool HasUnlockedTrack(int trackId)
	{
		// Copies the unlocked array into a list for a linear Contains check.
		List<int> unlocked = new List<int>(unlockedTracks);
		return unlocked.Contains(trackId);
	}

	public bool HasCurrency(uint amount)
	{
		return currency >= amount;
	}

	public bool HasAnyTrophies()
	{
		return 0u < trophies;
	}
		
	public void Persist()
	{
		// Writes only currency, unlocked tracks and the adverts flag back to the profile; tutorial
		// and trophies are not copied.
		GameSettings.settings.Profile.Currency = player.getCurrency ();
		GameSettings.settings.Profile.UnlockedTracks = player.getUnlockedTracks ();
		GameSettings.settings.Profile.ShowAdverts = player.getShowAdverts ();
		GameSettings.settings.save (GameSettings.settings.Profile);
	}

	public void Reset()
	{
		// Swaps in a fresh player with the default unlocked tracks and saves it at once,
		// discarding earlier currency and unlocks.
		player = GetNewPlayer ();
		Persist ();
	}

	public void UnlockTrack(int track, uint price)
	{
		// Charges the price before the unlock is recorded; this method does not compare the price
		// with the balance itself.
		player.pay (price);
		player.addUnlockedTrack (track);
	}

	public void UnlockDifficulty(uint difficulty, uint price)
	{
		player.pay (price);
		playerState.AddUnlockedDifficulty (difficulty);
	}

	public void UnlockDecal(uint decal, uint price)
	{
		player.pay (price);
		playerState.AddUnlockedDecal (decal);
	}

	public void UnlockColor(uint color, uint price)
	{
		player.pay (price);
		playerState.AddUnlockedColor (color);
	}

	public void UnlockAddon(uint addon, uint price)
	{
		player.pay (price);
		playerState.AddUnlockedAddon(addon);
	}

	public bool HasUnlockedDifficulty(Difficulty difficulty)
	{
		// A difficulty counts as unlocked by trophy count or by purchase; for example, a
		// requirement of 10 with 12 trophies passes without a purchase.
		return difficulty.trophyRequirement <= trophies ||
			playerState.HasUnlockedDifficulty(difficulty.id);
	}

	public void ClampedPayCurrency(uint currency)
	{
		// The parameter hides the property, so this.currency is the balance. With a balance of 50
		// and a request of 80, it pays 50 and the balance stops at 0.
		player.pay (System.Math.Min(this.currency, currency));
	}

	public void AddCurrency(uint currency)
	{
		player.addCurrency (currency);
	}

	public void DisableAdverts()
	{
		player.disableAdverts ();
		// Turns adverts off both on the player, which is saved by Persist, and in the live
		// AdManager.
		adverts.DisableAdverts ();
	}

	public int points
	{
		get
		{
			return playerState.GetPoints ();
		}
	}

	public int maxPoints
	{
		get
		{
			return playerState.GetMaxPoints ();
		}
	}

	public uint races
	{
		get
		{
			return playerState.GetMultiplayerRaces ();
		}
	}

	public uint wins
	{
		get
		{
			return playerState.GetWins ();
		}
	}

	public uint winStreak
	{
		get
		{
			return playerState.GetWinStreak ();
		}
	}

	public uint maxWinStreak
	{
		get
		{
			return playerState.GetMaxWinStreak ();
		}
	}

	public uint dailyBonusDay
	{
		get {
			return playerState.GetDailyBonusCount ();
		}
		set {
			// The cast keeps only the low 16 bits of the value.
			playerState.SetDailyBonusCount ((ushort)value);
		}
	}

	public uint dailyBonusReward
	{
		get {
			return playerState.GetDailyBonusReward();
		}
	}

	public void AddFreeFuel()
	{
		// Grants a fixed 4 units of fuel.
		fuelState.AddAmount (4);
	}

	public byte fuel
	{
		get {
			return fuelState.GetAmount ();
		}
	}

	public void AddFuel(byte amount)
	{
		fuelState.AddAmount (amount);
	}

	public Race.Player GetNewGuestPlayer()
	{
		return Player.GuestPlayer.NewPlayer (tracksList.getUnlockedTracks ());
	}
			
	public Race.Player GetNewGooglePlayPlayer()
	{
		return Player.GooglePlayPlayer.NewPlayer (tracksList.getUnlockedTracks ());
	}
}
