/*
 * Serializable room participant: id, nickname, country, points and a byte fuel value.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class RoomUserResponseData
    {
        public int id;
        public string nickname;
        public int country;
        public int points;
        public byte fuel;
    }
}
