/*
 * Sends race results and track rank queries to the game server, as coroutines that yield every
 * frame until the server's callback has run. UploadTime posts the total time, split times, rewards
 * and ghost. On a Created response, it parses the player's ranks and the records into the current
 * statistics, saves them and calls onDone; any other code goes to onError. SyncTrack fetches the
 * player's track position and saves the world figures. On any other response, it logs the response
 * body.
 */
using System.Collections;
using System;
using UnityEngine;

namespace NordaVel
{
    public class ApiLeaderboard : Leaderboard
    {
        private Api server;

        /// <summary>
        /// A value no response carries, so every response code, -1 for a failed connection
        /// included, ends the waiting loop below.
        /// </summary>
        private int RunningCode = int.MinValue;
        /// <summary>
        /// Only Created counts as a successful upload, so any other code, even OK, is passed to
        /// onError.
        /// </summary>
        private int UploadedCode = ResponseCode.CREATED;

        public ApiLeaderboard( Api server )
        {
            this.server = server;
        }

        public IEnumerator UploadTime( TrackData track, 
            long totalMilliseconds, long[] splitTimes, 
            TrophyData[] rewards, string ghost, 
            Action onDone, Action<int> onError )
        {
            // The callback captures code. It holds the sentinel until a response arrives, and the
            // loop below waits on that change.
            int code = this.RunningCode;

            this.server.FinishedRace( track.id, totalMilliseconds, splitTimes, rewards, ghost, ( response ) => {
                if ( response.code != this.UploadedCode ) {
                    // An error body is not parsed; the code alone ends the wait and is passed to
                    // onError.
                    code = response.code;
                    return;
                }

                var data = JsonUtility.FromJson<UploadTimeResponseData>( response.body );

                var trackWorldRank = new TrackRank( data.player.world_position );
                var trackNationalRank = new TrackRank( data.player.national_position );
                var playerRaceTime = TrackTime.createFromMilliseconds( data.player.time );
                var worldRecord = TrackTime.createFromMilliseconds( data.world_record );
                var nationalRecord = TrackTime.createFromMilliseconds( data.national_record );

                var statistic = GameSettings.settings.ActualStats;
                statistic.RoundTime = playerRaceTime.seconds;
                statistic.WorldRank = trackWorldRank.GetValue();
                statistic.WorldRecord = worldRecord.seconds;
                statistic.NationalRank = trackNationalRank.GetValue();
                statistic.NationalRecord = nationalRecord.seconds;

                GameSettings.settings.save( statistic );

                // Set last, so the coroutine can only go on after the statistics have been saved.
                code = response.code;
            } );

            do {
                yield return null;
            } while ( code == this.RunningCode );

            if ( code == this.UploadedCode ) {
                onDone();
            } else {
                onError( code );
            }
        }

        public IEnumerator SyncTrack( TrackData track )
        {
            bool done = false;

            this.server.TrackPosition( track.id, ( response ) => {
                if ( response.code == ResponseCode.OK ) {
                    var data = JsonUtility.FromJson<PositionResponseData>( response.body );

                    var trackWorldRank = new TrackRank( data.world_position );
                    var playerRaceTime = TrackTime.createFromMilliseconds( data.time );
                    var worldRecord = TrackTime.createFromMilliseconds( data.world_record );

                    var statistic = GameSettings.settings.ActualStats;
                    statistic.WorldRank = trackWorldRank.GetValue();
                    statistic.RoundTime = playerRaceTime.seconds;
                    statistic.WorldRecord = worldRecord.seconds;

                    GameSettings.settings.save( statistic );
                } else if ( response.code == 404 ) {
                    UnityEngine.Debug.LogError( response.body );
                } else {
                    UnityEngine.Debug.LogError( response.body );
                }

                // done is set for every response code, so the coroutine ends whether the sync
                // succeeded or failed.
                done = true;
            } );

            do {
                yield return done;
            } while ( !done );
        }
    }
}
