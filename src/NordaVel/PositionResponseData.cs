/*
 * Serializable position reply: world and national positions, user name, country, and a time and
 * world record as long values.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class PositionResponseData
    {
        public uint world_position;
        public uint national_position;
        public string user_name;
        public uint country;
        public long time;
        public long world_record;
    }
}
