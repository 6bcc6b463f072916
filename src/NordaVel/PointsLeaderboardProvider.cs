/*
 * Loads a page of the multiplayer points leaderboard with one server request. loadRange returns an
 * empty scores object at once, and the response fills it later. On success, the rows are added and
 * sorted, the user's own row is set from the same response, and the scores are marked loaded.
 */
using System;
using UnityEngine;

namespace NordaVel
{
    public class PointsLeaderboardProvider : LeaderboardProvider
    {
        private Api server;
        private LeaderboardScores scores;

        public PointsLeaderboardProvider( Api server )
        {
            this.server = server;
        }

        public LeaderboardRow getEmptyPlayerRow()
        {
            return new PointsLeaderboardRow(
                TrackRank.CreateEmpty(), string.Empty, 0, 0
            );
        }

        public LeaderboardScores loadRange( byte start, byte count, int? country = null )
        {
            // Each call replaces the scores object; its response points the field back at it, so a
            // late response from an earlier call fills its own object.
            this.scores = new LeaderboardScores();
            var scores = this.scores;

            // start is 1-based and the offset 0-based, so start 11 requests offset 10.
            var offset = start - 1;

            this.server.MultiplayerLeaderboards( ( response ) => {
                this.scores = scores;
                this.OnLeaderboardComplete( response, country );
            }, offset, count, country );

            return this.scores;
        }

        /// <summary>
        /// Only a successful response is parsed; a failed one completes the page empty.
        /// </summary>
        protected void OnLeaderboardComplete( Response response, int? countryId )
        {
            if ( response.code != ResponseCode.OK ) {
                this.scores.Loaded();
                return;
            }
            var json = response.body;
            // Unlike the track leaderboard, this body is parsed directly as an object with
            // leaderboard and user fields.
            var data = JsonUtility.FromJson<MultiplayerLeaderboardsResponseData>( json );
            for ( int i = 0; i < data.leaderboard.Length; i++ ) {
                var trackRank = new TrackRank( data.leaderboard[ i ].rank );
                var player = data.leaderboard[ i ].player;
                var country = data.leaderboard[ i ].country;
                var points = data.leaderboard[ i ].points;

                var row = new PointsLeaderboardRow( trackRank, player, country, points );
                this.scores.AddRow( row );
            }
            this.scores.Sort();

            var rank = new TrackRank( data.user.user_position );
            var user = data.user.nickname;
            var userCountry = (uint)data.user.country;
            var userPoints = (uint)data.user.points;

            this.scores.SetPlayerRow( new PointsLeaderboardRow( rank, user, userCountry, userPoints ) );
            // Loaded runs only after the user's row is set, so anything waiting on it sees the
            // whole page.
            this.scores.Loaded();
        }
    }
}
