/*
 * Leaderboard that keeps everything local. Both coroutines wait one second. UploadTime remembers
 * and logs the total. SyncTrack writes rank 0 and the remembered time, as both the player's time
 * and the world time, into GameSettings.
 */
using System;
using System.Collections;
using UnityEngine;

public class OfflineLeaderboard : Leaderboard
{
    private long totalMilliseconds;

    public OfflineLeaderboard() : base() {}

    public IEnumerator UploadTime(
        TrackData track,
        long totalMilliseconds,
        long[] splitTimes,
        TrophyData[] rewards,
        string ghost,
        Action onDone,
        Action<int> onError)
    {
        yield return new WaitForSeconds(1.0f);

        // SyncTrack reads this field, so it reflects a track only after UploadTime has run on the
        // same object; before that it holds 0 ms.
        this.totalMilliseconds = totalMilliseconds;

        Debug.Log(string.Format("Track: {0} {1} ms", track.name, totalMilliseconds));
        
        onDone();
    }

    public IEnumerator SyncTrack(TrackData track)
    {
        yield return new WaitForSeconds(1.0f);

        TrackRank rank = new TrackRank(0);
        TrackTime time = TrackTime.createFromMilliseconds(totalMilliseconds);
        TrackTime world = TrackTime.createFromMilliseconds(totalMilliseconds);

        Statistic stats = GameSettings.settings.ActualStats;
        stats.WorldRank = rank.GetValue();
        stats.RoundTime = time.seconds;
        stats.WorldRecord = world.seconds;

        GameSettings.settings.save(stats);
    }
}
