/*
 * Serializable holder for three strings from a ghosts reply: personal, world and national.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class GhostsResponseData
    {
        public string personal;
        public string world;
        public string national;
    }
}
