/*
 * Serializable record of one lobby player. It keeps the standing total in points and fuel
 * alongside the current race's points, fuel and coins, plus race time, splits, position and ghost
 * data. The setters change only race values, and GetPoints combines the standing and race points.
 */
using UnityEngine;

namespace NordaVel
{
    [System.Serializable]
    public class LobbyPlayer
    {
        public uint id;
        public Sprite flag;
        public string nickname;
        public TrackTime raceTime;
        public long[] splits;
        public int points;
        public byte fuel;
        public int racePoints; // points from current race
        public byte raceFuel;
        public ushort raceCoins;
        public byte position;
        public CarDataCollection ghost;

        public LobbyPlayer(uint id, Sprite flag, string nickname, TrackTime raceTime, long[] splits, int points, byte fuel, int racePoints, byte raceFuel, ushort raceCoins, byte position, CarDataCollection ghost)
        {
            this.id = id;
            this.flag = flag;
            this.nickname = nickname;
            this.raceTime = raceTime;
            this.splits = splits;
            this.points = points;
            this.fuel = fuel;
            this.racePoints = racePoints;
            this.raceFuel = raceFuel;
            this.raceCoins = raceCoins;
            this.position = position;
            this.ghost = ghost;
        }

        /// <summary>
        /// Two players match on id alone; every other field is ignored.
        /// </summary>
        public bool Equals(LobbyPlayer other)
        {
            return id == other.id;
        }

        public void SetRaceTime(TrackTime raceTime)
        {
            this.raceTime = raceTime;
        }

        public void SetRaceTime(long milliseconds)
        {
            // The millisecond overload converts through TrackTime.createFromMilliseconds.
            this.raceTime = TrackTime.createFromMilliseconds(milliseconds);
        }

        public void SetSplits(long[] splits)
        {
            this.splits = splits;
        }

        public void SetPosition(byte position)
        {
            this.position = position;
        }

        public void SetGhost(CarDataCollection ghost)
        {
            this.ghost = ghost;
        }

        /// <summary>
        /// Sets only racePoints; the standing points field keeps its value.
        /// </summary>
        public void SetPoints(int racePoints)
        {
            this.racePoints = racePoints;
        }

        public uint GetPoints()
        {
            // Race points may be negative, and a negative sum clamps to 0. Points 10 with
            // racePoints -15 gives 0, while 10 and 5 give 15.
            int points = this.points + this.racePoints;
            return points < 0 ? 0 : (uint)points;
        }

        public void SetFuel(byte raceFuel)
        {
            this.raceFuel = raceFuel;
        }

        public void SetCoins(ushort raceCoins)
        {
            this.raceCoins = raceCoins;
        }
    }
}
