/*
 * Coroutine contract: upload a lap's time, splits, rewards and ghost, and sync a track.
 */
using System;
using System.Collections;

public interface Leaderboard
{
	IEnumerator UploadTime(TrackData track, long totalMilliseconds, long[] splitTimes, TrophyData[] rewards, string ghost, Action onDone, Action<int> onError);
	IEnumerator SyncTrack(TrackData track);
}
