/*
 * Fills the track detail screen for a track id and rewires its three buttons. The leaderboard
 * button sets the TrackLeaderboard Animator parameter. The ghosts button opens the ghosts popup
 * and shows an interstitial ad. The start button loads the track through the loader with the
 * current ghost setting. The track's difficulty is also passed to the Animator.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVel.Adverts;
using NordaVel.Engine;

public class TrackDetailBehaviour : MonoBehaviour
{
	public Animator machine;
	public TracksListBehaviour trackList;
	public PlayerBehaviour player;
	public TrackTrophyBehaviour trophy;
	public NextTrophyBehaviour nextTrophy;
	public LoaderBehaviour loader;
	public PopupsBehaviour popups;
	
	//UI Elements
	public Image preview;
	public Text trackName;
	public Text personalBest;
	public Text nationalRank;
	public Text worldRank;
	public Text nationalRecord;
	public Text worldRecord;

	public Button leaderboardButton;
	public Button ghostsButton;
	public Button startButton;

	public string trackNameFormat;

	private AdManager ads;

	private void Awake()
	{
		// The ad manager singleton is fetched once and used by the ghosts button.
		ads = Singleton<AdManager>.GetInstance();
	}

	public void SetDetails(int trackId)
	{
		TrackData track = trackList.getTrack (trackId);
		TrackStats playerStats = player.GetTrackStats(track.scene);
		
		//Text
		trackName.text = string.Format(trackNameFormat, track.name);
		preview.sprite = track.preview;

		// The personal best is built once here and shared by both trophy displays and the ghosts
		// button handler.
		TrackTime personalBest = new TrackTime(playerStats.personalBest);
		
		this.personalBest.text = personalBest.ToString ();
		nationalRank.text = playerStats.nationalRank;
		worldRank.text = playerStats.worldRank;
		nationalRecord.text = (new TrackTime(track.recordTimes.national)).ToString();
		worldRecord.text = (new TrackTime(track.recordTimes.world)).ToString();

		trophy.SetTrophy (personalBest, track.trophyTimes);
		nextTrophy.SetTime (personalBest, track.trophyTimes);

		// Listeners are removed before adding, so repeated SetDetails calls do not stack handlers
		// from earlier tracks.
		this.leaderboardButton.onClick.RemoveAllListeners ();
		this.leaderboardButton.onClick.AddListener (() => {
			machine.SetInteger("TrackLeaderboard", trackId);
		});

		this.ghostsButton.onClick.RemoveAllListeners ();
		this.ghostsButton.onClick.AddListener (() => {
			popups.OpenGhosts(personalBest);
			ads.GetInterstitialAd(null).Show();
		});

		this.startButton.onClick.RemoveAllListeners ();
		this.startButton.onClick.AddListener (() => {
			// The ghost setting is read when the button is pressed, so changes made after
			// SetDetails still apply.
			GhostSetting ghosts = GameSettings.settings.Gameplay.GetGhostSetting();
			this.loader.LoadTrackAfterAd(track, ghosts);
		});

		machine.SetInteger ("DifficultyID", (int)track.difficultyId);
	}
}
