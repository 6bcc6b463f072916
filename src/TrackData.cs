/*
 * Serializable track description filled in the inspector. Record times are not stored on the
 * track; they are looked up in the GameSettings statistics for the track's scene on each read.
 */
using System;
using UnityEngine;

[Serializable]
public class TrackData
{
	public int id;
	public string name;
	public uint difficultyId;
	public string scene;

	public Sprite preview;
	public Sprite tile;

	public Sprite pressedTile;

	public float requiredTimeForUpload;
    public TrackTrophyTimes trophyTimes;

	public string leaderboardId;
	public bool enabled;
	public bool unlocked;

	public TrackRecordTimes recordTimes
	{
		get {
			// Each read builds a new TrackRecordTimes from the current statistics.
			return this.GetRecordTimes ();
		}
	}

	private TrackRecordTimes GetRecordTimes()
	{
		Statistic stats = GameSettings.settings.getTrackStatistic (scene);

		return new TrackRecordTimes (stats.NationalRecord, stats.WorldRecord);
	}
}
