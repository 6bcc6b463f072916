/// <summary>
/// Pages leaderboard rows by start and count, optionally for one country.
/// </summary>
public interface LeaderboardProvider
{
	LeaderboardScores loadRange(byte start, byte count, int? country = null);
	LeaderboardRow getEmptyPlayerRow();
}
