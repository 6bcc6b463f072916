/*
 * Leaderboard row whose value is a track time. Rows are built from social platform scores or from
 * string tokens, and they compare by time, then by placement.
 */
using System;
using UnityEngine;

public class TimeLeaderboardRow : LeaderboardRow
{
	public TrackTime time;

	public TimeLeaderboardRow(TrackRank placement, string nickname, uint nationality, TrackTime time)
		: base (placement, nickname, nationality)
	{
		this.time = time;
	}

	public override string GetValue()
	{
		return this.time.ToString();
	}

	public static LeaderboardRow LeaderboardRowFromScoreAndNickname(UnityEngine.SocialPlatforms.IScore score, string nickname)
	{
		// Convert.ToUInt32 throws on a negative rank. The score value is read as milliseconds, and
		// nationality is set to 1.
		TrackRank placement = new TrackRank(System.Convert.ToUInt32(score.rank));
		TrackTime time = TrackTime.createFromMilliseconds(score.value);

		return new TimeLeaderboardRow(placement, nickname, 1, time);
	}

	public static LeaderboardRow LeaderboardRowFromScoreAndProfile(UnityEngine.SocialPlatforms.IScore score, UnityEngine.SocialPlatforms.IUserProfile profile)
	{
		string nickname = profile.userName;
		return LeaderboardRowFromScoreAndNickname (score, nickname);
	}

	public static LeaderboardRow LeaderboardRowFromTokens(string[] tokens)
	{

		uint placement;
		// A failed TryParse leaves 0. Tokens are read as 0 placement, 1 nickname and 3 time in
		// milliseconds, so at least four tokens are needed.
		uint.TryParse (tokens[0], out placement);
		uint time;
		uint.TryParse (tokens[3], out time);
		return new TimeLeaderboardRow(new TrackRank(placement), tokens[1], 1, TrackTime.createFromMilliseconds(time));
	}

	public override int CompareTo(LeaderboardRow row)
	{
		// The cast throws InvalidCastException when the other row is a different subtype.
		TimeLeaderboardRow r = (TimeLeaderboardRow)row;

		// Rows with equal times fall back to comparing placement.
		int result = time.CompareTo(r.time);

		if (result == 0) {
			result = placement.CompareTo(r.placement);
		}

		return result;
	}

}
