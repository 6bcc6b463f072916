/*
 * Holds one player's outcome of a multiplayer race, as built from the server's room-finish
 * response.
 */
namespace NordaVel
{
    public class MultiplayerResult
	{
		public uint player;
		public long time;
		/// <summary>
		/// This is set to 0 for everyone when the race ended as a draw.
		/// </summary>
		public byte position;
		public int racePoints;
		public int totalPoints;
		public byte raceFuel;
		public ushort raceCoins;

		public MultiplayerResult (uint player, long time, byte position, int racePoints, int totalPoints, byte raceFuel, ushort raceCoins)
		{
			this.player = player;
			this.time = time;
			this.position = position;
			this.racePoints = racePoints;
			this.totalPoints = totalPoints;
			this.raceFuel = raceFuel;
			this.raceCoins = raceCoins;
		}
	}
}
