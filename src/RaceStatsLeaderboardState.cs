/// <summary>
/// Leaderboard on the race-stats screen; RaceStateMachineBehaviour hands it that screen's leaderboard.
/// </summary>
public class RaceStatsLeaderboardState : PauseMenuLeaderboardState
{
}
