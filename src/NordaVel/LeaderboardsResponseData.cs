/*
 * Serializable leaderboard reply: an array of items, each with a rank, player, country and a time
 * stored as long.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class LeaderboardsResponseData
    {
        [Serializable]
        public class Item
        {
            public uint rank;
            public string player;
            public uint country;
            public long time;
        }

        public Item[] items;
    }
}
