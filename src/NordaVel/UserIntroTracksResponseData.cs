/*
 * Serializable record of one track's entry: its id, the world and national record times, whether
 * it is unlocked, and the player's own time, positions and split times.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class UserIntroTracksResponseData
    {
        [Serializable]
        public class PlayerTime
        {
            public long time;
            public uint world_position;
            public uint national_position;
            public long[] split_times;
        }

        public int id;
        public long world_record;
        public long national_record;
        public PlayerTime player;
        public bool unlocked;
    }
}
