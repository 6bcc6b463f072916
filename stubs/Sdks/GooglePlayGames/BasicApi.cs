// Stand-in for Google Play Games (GooglePlayGames.BasicApi): client configuration, leaderboard enums and score pages.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { EnableSavedGames = savedGames };
            }
        }
    }

    /// <summary>
    /// Only TopScores exists here, while the plugin's enum also has PlayerCentered; its other two
    /// enums also offer Social and the daily and weekly spans.
    /// </summary>
    public enum LeaderboardStart { TopScores = 1 }

    public enum LeaderboardCollection { Public = 1 }

    public enum LeaderboardTimeSpan { AllTime = 3 }

    public class ScorePageToken
    {
        internal ScorePageToken(string board, int offset)
        {
            Board = board;
            Offset = offset;
        }

        internal string Board { get; private set; }
        internal int Offset { get; private set; }
    }

    public class LeaderboardScoreData
    {
        internal LeaderboardScoreData(bool valid, IScore[] scores, IScore playerScore, ScorePageToken next)
        {
            Valid = valid;
            Scores = scores;
            PlayerScore = playerScore;
            NextPageToken = next;
        }

        public bool Valid { get; private set; }
        public IScore[] Scores { get; private set; }
        public IScore PlayerScore { get; private set; }
        public ScorePageToken NextPageToken { get; private set; }
    }
}
