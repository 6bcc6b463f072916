/*
 * Serializable rank range, from and to, with a total held as ulong.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class MultiplayerRanksData
    {
        public uint from;
        public uint to;
        public ulong total;
    }
}
