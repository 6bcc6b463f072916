/*
 * Serializable room finish reply: results for each user, plus world and national rank ranges.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class RoomFinishResponseData
    {
        public RoomResultResponseData[] results;
        public MultiplayerRanksData world_rank;
        public MultiplayerRanksData national_rank;
    }
}
