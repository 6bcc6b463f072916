/*
 * Serializable trophies standing: world and national positions, plus the player count for each.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class TrophiesPositionResponseData
    {
        public uint world_position;
        public uint national_position;
        public uint world_players;
        public uint national_players;
    }
}
