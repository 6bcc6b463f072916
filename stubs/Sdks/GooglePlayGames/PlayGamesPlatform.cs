// Stand-in for Google Play Games (GooglePlayGames): the Social platform, sign-in from settings, achievements and leaderboards in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
        public static readonly Dictionary<string, int> Increments = new Dictionary<string, int>();
        // board id -> user id -> best score (boards hold times, lower is better)
        public static readonly Dictionary<string, Dictionary<string, long>> Boards = new Dictionary<string, Dictionary<string, long>>();

        static PlayGamesPlatform instance;
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public PlayGamesClientConfiguration Configuration { get; private set; }

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            Configuration = configuration;
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform(configuration);
            else instance.Configuration = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            if (!Signed("ReportProgress " + id, callback)) return;
            double old;
            Progress[id] = Progress.TryGetValue(id, out old) ? Math.Max(old, progress) : progress;
            Debug.Log("GooglePlayGames: achievement " + id + " progress " + Progress[id]);
            callback?.Invoke(true);
        }

        public void IncrementAchievement(string id, int steps, Action<bool> callback)
        {
            if (!Signed("IncrementAchievement " + id, callback)) return;
            int old;
            Increments.TryGetValue(id, out old);
            Increments[id] = old + steps;
            Debug.Log("GooglePlayGames: achievement " + id + " +" + steps + " = " + Increments[id]);
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Signed("ReportScore " + board, callback)) return;
            Dictionary<string, long> scores;
            if (!Boards.TryGetValue(board, out scores)) Boards[board] = scores = new Dictionary<string, long>();
            long old;
            if (!scores.TryGetValue(user.id, out old) || score < old) scores[user.id] = score;
            Debug.Log("GooglePlayGames: score " + score + " on " + board + " by " + user.id + " (best " + scores[user.id] + ")");
            callback?.Invoke(true);
        }

        public void ShowAchievementsUI()
        {
            // This stub only logs the recorded values, whereas the plugin opens the Play Games
            // achievements screen.
            Debug.Log("GooglePlayGames: achievements " + string.Join(", ", Progress.Select(p => p.Key + "=" + p.Value).Concat(Increments.Select(p => p.Key + "+" + p.Value))));
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            // The start, collection and time-span arguments are ignored here, and the callback
            // runs before the call returns, whereas the plugin queries the service asynchronously
            // for the chosen slice of the board.
            callback(Page(new ScorePageToken(leaderboardId, 0), rowCount));
        }

        public void LoadMoreScores(ScorePageToken token, int rowCount, Action<LeaderboardScoreData> callback)
        {
            callback(Page(token, rowCount));
        }

        public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback)
        {
            // Every id other than the signed-in user gets a profile whose name is the id itself,
            // whereas the plugin fetches the real player names from the service.
            callback(userIds.Select(id => id == user.id && user.authenticated ? (IUserProfile)user : new PlayGamesUserProfile(id, id)).ToArray());
        }

        LeaderboardScoreData Page(ScorePageToken token, int rowCount)
        {
            if (token == null || !user.authenticated) return new LeaderboardScoreData(false, new IScore[0], null, null);
            Dictionary<string, long> board;
            Boards.TryGetValue(token.Board, out board);
            PlayGamesScore[] all = (board ?? new Dictionary<string, long>())
                .OrderBy(s => s.Value).ThenBy(s => s.Key, StringComparer.Ordinal)
                .Select((s, i) => new PlayGamesScore(i + 1, s.Value, s.Key)).ToArray();
            IScore[] page = all.Skip(token.Offset).Take(rowCount).ToArray();
            IScore mine = all.FirstOrDefault(s => s.userID == user.id) ?? new PlayGamesScore(0, 0, user.id);
            int next = token.Offset + page.Length;
            return new LeaderboardScoreData(true, page, mine, next < all.Length ? new ScorePageToken(token.Board, next) : null);
        }

        bool Signed(string what, Action<bool> callback)
        {
            if (user.authenticated) return true;
            Debug.Log("GooglePlayGames: " + what + " failed, not signed in");
            callback?.Invoke(false);
            return false;
        }
    }

    public class PlayGamesUserProfile : IUserProfile
    {
        public PlayGamesUserProfile(string id, string userName)
        {
            this.id = id;
            this.userName = userName;
        }

        public string id { get; protected set; }
        public string userName { get; protected set; }
    }

    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        public PlayGamesLocalUser() : base(string.Empty, string.Empty) { }

        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in here reads two environment variables and succeeds only when GPG_PLAYER_ID is
            // set, instead of the plugin's Google account sign-in flow.
            string playerId = Environment.GetEnvironmentVariable("GPG_PLAYER_ID");
            string playerName = Environment.GetEnvironmentVariable("GPG_PLAYER_NAME");
            authenticated = !string.IsNullOrEmpty(playerId);
            id = authenticated ? playerId : string.Empty;
            userName = authenticated ? (string.IsNullOrEmpty(playerName) ? playerId : playerName) : string.Empty;
            Debug.Log(authenticated ? "GooglePlayGames: signed in as " + id + " (" + userName + ")" : "GooglePlayGames: sign-in failed, GPG_PLAYER_ID not set");
            callback?.Invoke(authenticated);
        }
    }

    public class PlayGamesScore : IScore
    {
        public PlayGamesScore(int rank, long value, string userID)
        {
            this.rank = rank;
            this.value = value;
            this.userID = userID;
        }

        public int rank { get; private set; }
        public long value { get; private set; }
        public string userID { get; private set; }
    }
}
