/*
 * Loads a page of a track's time leaderboard with two server requests. loadRange sends the page
 * request and returns the scores object at once; the responses fill it later. When the page
 * arrives, its rows are added and sorted, and then the player's own position is requested. That
 * second response sets the player row, using the national rank when a country filter was given,
 * and marks the scores loaded. A failed page request marks the scores loaded with no rows.
 */
using System;
using UnityEngine;

namespace NordaVel
{
    public class ApiLeaderboardProvider : LeaderboardProvider
    {
        private Api server;
        private uint trackId;
        private LeaderboardScores scores;

        public ApiLeaderboardProvider( Api server, uint trackId )
        {
            this.server = server;
            this.trackId = trackId;
        }

        public LeaderboardRow getEmptyPlayerRow()
        {
            return new TimeLeaderboardRow(
                TrackRank.CreateEmpty(), string.Empty, 0, TrackTime.createEmpty()
            );
        }

        public LeaderboardScores loadRange( byte start, byte count, int? country = null )
        {
            this.scores = new LeaderboardScores();
            var scores = this.scores;

            // start counts from 1 and the server offset from 0, so start 1 requests offset 0.
            var offset = start - 1;

            this.server.Leaderboards( this.trackId, ( response ) => {
                // Points the field back at this call's scores, in case a later call replaced it.
                this.scores = scores;
                this.OnLeaderboardComplete( response, country );
            }, offset, count, country );

            return this.scores;
        }

        protected void OnPositionComplete( Response response, int? countryId )
        {
            if ( response.code == ResponseCode.OK ) {
                var json = response.body;
                var data = JsonUtility.FromJson<PositionResponseData>( json );

                var trackRank = new TrackRank( data.world_position );
                if ( countryId != null ) {
                    trackRank = new TrackRank( data.national_position );
                }

                var player = data.user_name;
                var country = data.country;
                var raceTime = TrackTime.createFromMilliseconds( data.time );

                this.scores.SetPlayerRow( new TimeLeaderboardRow( trackRank, player, country, raceTime ) );
            } else if ( response.code == 500 ) {
                Debug.LogError( response.body );
            }
            // Loaded runs on every position response, so a failed player lookup still completes
            // the page, just without a player row.
            this.scores.Loaded();
        }

        protected void OnLeaderboardComplete( Response response, int? countryId )
        {
            // A failed request has no rows to parse; the page completes empty.
            if ( response.code != ResponseCode.OK ) {
                this.scores.Loaded();
                return;
            }

            // The body is a bare JSON array, which JsonUtility cannot read at the top level, so it
            // is wrapped in an object with an items field.
            var json = "{\"items\": " + response.body + "}";
            var data = JsonUtility.FromJson<LeaderboardsResponseData>( json );

            for ( int i = 0; i < data.items.Length; i++ ) {
                var trackRank = new TrackRank( data.items[ i ].rank );
                var player = data.items[ i ].player;
                var country = data.items[ i ].country;
                var raceTime = TrackTime.createFromMilliseconds( data.items[ i ].time );

                var row = new TimeLeaderboardRow( trackRank, player, country, raceTime );
                this.scores.AddRow( row );
            }
            this.scores.Sort();

            var scores = this.scores;
            // As in loadRange, this points the field back at this page's scores, so the position
            // response completes the same page.
            this.server.TrackPosition( (int)this.trackId, ( r ) => { this.scores = scores; this.OnPositionComplete( r, countryId ); } );
        }
    }
}
