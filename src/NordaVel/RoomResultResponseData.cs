/*
 * Serializable result of one user in a room: dnf flag, time, place, race and total points, fuel
 * and coins.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class RoomResultResponseData
    {
        public bool dnf;
        public RoomUserResponseData user;
        public long time;
        public int place;
        public int race_points;
        public int total_points;
        public byte race_fuel;
        public ushort race_coins;
    }
}
