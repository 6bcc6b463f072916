/*
 * Serializable pairing of a numeric id with an osid string.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class OneSignalUser
    {
        public uint id;
        public string osid;
    }
}
