/*
 * Flashes a finish time, or a split against a reference gap, for showSeconds, and Update hides it
 * again once that time passes. The reference comes from the multiplayer game state when a track is
 * loaded there, otherwise from the saved stats in game settings. The background color marks the
 * outcome: neutral with no reference, error when slower, success when faster, and world record
 * when a multiplayer best gap is also beaten.
 */
using NordaVel;
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displayed immediately after finishing 1. Car gap time is than captured in "Total Track Time" and
/// shown at the righthead. 
/// </summary>
public class DrawGapTime : DrawTimeController
{
	/// <summary>
	/// Zero until the first DrawTime call; Update treats zero as nothing to hide.
	/// </summary>
	private float displayUntil;
	public float showSeconds = 5;
	public RaceTimeBehaviour raceTime;
    private Api server;
    private MultiplayerGameState multiplayer;

    void Awake() {
        server = Singleton<Api>.GetInstance();
        multiplayer = Singleton<MultiplayerGameState>.GetInstance();
	}

	void Start ()
	{
        raceTime.gameObject.SetActive(false);
	}

	void Update ()
	{
		if (displayUntil == 0f) {
			return;
		}

		if (displayUntil <= Time.time) {
			raceTime.gameObject.SetActive(false);
		}
	}

	public void DrawTime (float seconds, int position)
	{
		raceTime.gameObject.SetActive (true);
		displayUntil = Time.time + showSeconds;

		// A gap of zero or less means no reference exists, so the plain time is shown. A split of
		// zero or more counts as slower, a tie included. With gap 12.0, seconds 12.5 gives split
		// 0.5 and a "+" error split, while seconds 11.8 gives -0.2 and a "-" success split.
		float gap = GapTime(position);
		float split = seconds - gap;

		if (gap <= 0) {

			raceTime.SetTime (new TrackTime (seconds));
			raceTime.SetBackground (Formula.Colors.color.Background);

        } else if (0 <= split) {
            
            raceTime.SetSplitTime (split, "+");
			raceTime.SetBackground (Formula.Colors.color.Error);

        } else {

            raceTime.SetSplitTime(split, "-");
            raceTime.SetBackground(Formula.Colors.color.Success);

            // Multiplayer should notify about ranking
            if (multiplayer.IsTrackLoaded()) {
                long splitRecord = multiplayer.GetBestGap(position - 1);
                var record = TrackTime.createFromMilliseconds(splitRecord);

                Debug.Log(seconds);
                Debug.Log(record.seconds);

                // A best gap of zero or less counts as none, and only a strictly faster time
                // upgrades the color.
                if (0 < splitRecord && seconds < record.seconds) {
                    raceTime.SetBackground(Formula.Colors.color.WorldRecord);
                }
            }
		}
	}

    /**
     * Fetch appropriate time observing game mode.
     */
    protected float GapTime(int position) {

        if (multiplayer.IsTrackLoaded()) {
            // Multiplayer is queried with the position minus one, while the single-player branch
            // passes the position unchanged.
            long timeMs = multiplayer.GetPlayersGap(server.UserId, position - 1);
            return TrackTime.createFromMilliseconds(timeMs).seconds;
        }

        return GameSettings.settings.Stats.GetGapTime(position);
    }
}
