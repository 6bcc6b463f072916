/*
 * Reads leaderboard rows from plain text, one row per line. It reads a range of lines, parses each
 * into a time row, and adds a player row. It then sorts the scores and marks them loaded.
 */
using System.IO;
using System.Text.RegularExpressions;

public class TextAssetLeaderboardProvider : LeaderboardProvider
{
    protected string data;

    public TextAssetLeaderboardProvider(string data)
    {
        this.data = data;
    }

    public LeaderboardScores loadRange(byte start, byte count, int? country = null)
    {
        LeaderboardScores scores = new LeaderboardScores();
        StringReader reader = new StringReader(data);

        int loads = 0;
        int reads = 0;

        string row;

        // Skips start - 1 lines, so start is 1-based. With start 3, two lines are skipped and
        // loading begins at the third. Start 0 or 1 skips none.
        while (reads++ < start - 1)
        {
            row = reader.ReadLine();
            if (row == null) { break; }
        }

        while (loads++ < count)
        {
            row = reader.ReadLine();
            if (row == null) { break; }

            // Splitting on two or more whitespace characters keeps single spaces inside a field
            // intact.
            string[] tokens = Regex.Split(row, "\\s{2,}");

            LeaderboardRow leaderboardRow = TimeLeaderboardRow.LeaderboardRowFromTokens(tokens);
            scores.AddRow(leaderboardRow);
        }

        string[] playerTokens = Regex.Split("512    guest    Czech    256000", "\\s{2,}");

        scores.SetPlayerRow(TimeLeaderboardRow.LeaderboardRowFromTokens(playerTokens));

        scores.Sort();
        scores.Loaded();
        return scores;
    }

    public LeaderboardRow getEmptyPlayerRow()
    {
        return new TimeLeaderboardRow(TrackRank.CreateEmpty(), "guest", 1, TrackTime.createEmpty());
    }
}
