/*
 * Serializable room description: id, capacity, length, race start, race end and current time as
 * doubles, track and users.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class RoomResponseData
    {
        public uint id;
        public byte max_players;
        public uint length;
        public double race_start_time;
        public double race_end_time;
        public double now;
        public int track;
        public RoomUserResponseData[] users;
    }
}
