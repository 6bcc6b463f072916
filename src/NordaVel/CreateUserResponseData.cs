/*
 * Serializable holder for a user record: id, nickname, country, unlocked difficulties, points,
 * race and win counters and a profile string.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class CreateUserResponseData
    {
        public int id;
        public string nickname;
        public int country;
        public uint[] unlocked_difficulties;
        public int points;
        public int max_points;
        public uint races;
        public uint wins;
        public uint wins_in_row;
        public uint max_wins_in_row;
        public string profile;
    }
}
