/*
 * Serializable list of race times. Each entry holds its user, a total and split times as longs, a
 * finishing position and a ghost string.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class RoomRaceTimesResponseData
    {
        [Serializable]
        public class RaceTime
        {
            public RoomUserResponseData user;
            public long time;
            public long[] split_times;
            public byte position;
            public string ghost;
        }

        public RaceTime[] times;
    }
}
