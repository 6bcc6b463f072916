/*
 * Serializable multiplayer leaderboard reply: ranked entries with points, plus a separate user
 * record with its own position.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class MultiplayerLeaderboardsResponseData
    {
        [Serializable]
        public class Item
        {
            public uint rank;
            public string player;
            public uint country;
            public uint points;
        }

        [Serializable]
        public class User
        {
            public uint user_position;
            public string nickname;
            /// <summary>
            /// Unlike Item, country and points are signed here, and the position field is named
            /// user_position.
            /// </summary>
            public int country;
            public int points;
        }

        public Item[] leaderboard;
        public User user;
    }
}
