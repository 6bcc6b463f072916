/*
 * Shows a best time by wrapping the seconds in a TrackTime for the race time display.
 */
using UnityEngine;

public class DrawBestTime : DrawTimeController
{
	public RaceTimeBehaviour raceTime;

	public void DrawTime (float seconds)
	{
		raceTime.SetTime (new TrackTime (seconds));
	}
}
