/*
 * Serializable trophy counts for the bronze, silver, gold and platinum tiers, each tier holding an
 * earned and a pending number.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class UserTrophiesResponseData
    {
        [Serializable]
        public class Tier
        {
            public uint earned;
            public uint pending;
        }

        public Tier bronze;
        public Tier silver;
        public Tier gold;
        public Tier platinum;
    }
}
