/*
 * Serializable reply to an uploaded time: the player's positions and time, plus world and national
 * records as longs.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class UploadTimeResponseData
    {
        [Serializable]
        public class PlayerTime
        {
            public uint world_position;
            public uint national_position;
            public long time;
        }

        public PlayerTime player;
        public long world_record;
        public long national_record;
    }
}
