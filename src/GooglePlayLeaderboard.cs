/*
 * Reports a lap time to a Google Play leaderboard and copies the player's standing back into local
 * statistics. Each coroutine starts a callback-based platform call, then polls a local flag once
 * per frame until the callback sets it. UploadTime turns a failed report into onError(500).
 * SyncTrack writes the rank, the player's time and the top time into GameSettings before it
 * finishes.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections;
using UnityEngine;

public class GooglePlayLeaderboard : Leaderboard
{
    public GooglePlayLeaderboard() : base() {}

    public IEnumerator UploadTime(
        TrackData track,
        long totalMilliseconds,
        long[] splitTimes,
        TrophyData[] rewards,
        string ghost,
        Action onDone,
        Action<int> onError)
    {
        bool error = false;
        bool done = false;

        // The delegate captures these locals, so setting them in the callback ends the polling
        // loop below.
        Action<bool> callback = delegate(bool success)
        {
            error = false == success;
            done = true;
        };
        
        Social.ReportScore(totalMilliseconds, track.leaderboardId, callback);

        do
        {
            yield return null;
        }
        while (false == done);

        if (error) onError(500);
        else       onDone();
    }

    public IEnumerator SyncTrack(TrackData track)
    {
        bool synced = false;
        // Asks for one entry from the top of the all-time public board: data.Scores[0] is that top
        // score and PlayerScore is the signed-in player's own entry.
        PlayGamesPlatform.Instance.LoadScores(
            track.leaderboardId,
            LeaderboardStart.TopScores, 1,
            LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime,
            delegate(LeaderboardScoreData data)
            {
                TrackRank rank = new TrackRank((uint)data.PlayerScore.rank);
                TrackTime time = TrackTime.createFromMilliseconds(data.PlayerScore.value);
                TrackTime world = TrackTime.createFromMilliseconds(data.Scores[0].value);

                Statistic stats = GameSettings.settings.ActualStats;
                stats.WorldRank = rank.GetValue();
                stats.RoundTime = time.seconds;
                stats.WorldRecord = world.seconds;
                
                GameSettings.settings.save(stats);
                synced = true;
            }
        );

        // If the load callback never runs, synced stays false and this coroutine keeps yielding
        // without finishing.
        do
        {
            yield return null;
        }
        while (false == synced);
    }
}
