/*
 * Adapts Google Play Games leaderboard loading to LeaderboardProvider by returning a
 * LeaderboardScores object at once and filling it later from callbacks. A start of 1 fetches the
 * top scores, and any other start continues from the page token kept in board. Each page looks up
 * user profiles before its rows are added, sorted and marked loaded.
 */
using System;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlayLeaderboardProvider : LeaderboardProvider {
	private string id;
	/// <summary>
	/// Last valid page received; its NextPageToken is where the next LoadNext continues.
	/// </summary>
	private LeaderboardScoreData board;

	public GooglePlayLeaderboardProvider(string id) {
		this.id = id;
	}

	/// <summary>
	/// Returns before any callback runs, so callers must wait for Loaded. Here start only picks
	/// first page versus next page, and count is the page size.
	/// </summary>
	public LeaderboardScores loadRange(byte start, byte count, int? country = null) {
		var scores = new LeaderboardScores();
		if (start == 1) {
			this.LoadFirst(scores, count);
		} else {
			this.LoadNext(scores, count);
		}
		return scores;
	}

	protected void LoadFirst(LeaderboardScores scores, byte count) {
		PlayGamesPlatform.Instance.LoadScores(this.id, GooglePlayGames.BasicApi.LeaderboardStart.TopScores, count, LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData board) => {
			// An invalid or empty page signals Loaded with no rows and leaves board unchanged, so
			// a later LoadNext reuses the older token.
			if (!board.Valid || board.Scores.Count() == 0) {
				scores.Loaded();
				return;
			}
			this.board = board;
			var playerRow = TimeLeaderboardRow.LeaderboardRowFromScoreAndNickname(board.PlayerScore, Social.localUser.userName);
			scores.SetPlayerRow(playerRow);

			// Ordinal keys make the profile.id lookup below an exact match; ToDictionary throws if
			// the page repeats a user id.
			var scoresByUserId = board.Scores.ToDictionary(score => score.userID, score => score, StringComparer.Ordinal);
			PlayGamesPlatform.Instance.LoadUsers(scoresByUserId.Keys.ToArray(), profiles => {
				foreach (var profile in profiles) {
					var score = scoresByUserId[profile.id];
					scores.AddRow(TimeLeaderboardRow.LeaderboardRowFromScoreAndProfile(score, profile));
				}

				scores.Sort();
				scores.Loaded();
			});
		});
	}

	protected void LoadNext(LeaderboardScores scores, byte count) {
		// With no earlier successful page there is no token, so the result completes empty.
		if (board == null) {
			scores.Loaded();
			return;
		}
		PlayGamesPlatform.Instance.LoadMoreScores(this.board.NextPageToken, count, (LeaderboardScoreData board) => {
			if (!board.Valid || board.Scores.Count() == 0) {
				scores.Loaded();
				return;
			}
			this.board = board;

			var scoresByUserId = board.Scores.ToDictionary(score => score.userID, score => score, StringComparer.Ordinal);
			PlayGamesPlatform.Instance.LoadUsers(scoresByUserId.Keys.ToArray(), profiles => {
				foreach (var profile in profiles) {
					var score = scoresByUserId[profile.id];
					scores.AddRow(TimeLeaderboardRow.LeaderboardRowFromScoreAndProfile(score, profile));
				}

				scores.Sort();
				scores.Loaded();
			});
		});
	}

	public LeaderboardRow getEmptyPlayerRow() {
		return new TimeLeaderboardRow(TrackRank.CreateEmpty(), Social.localUser.userName, 1, TrackTime.createEmpty());
	}
}
