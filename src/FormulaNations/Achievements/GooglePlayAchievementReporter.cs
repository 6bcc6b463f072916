using System.Collections.Generic;
using System.Collections;
using GooglePlayGames;
using UnityEngine;
using System;
using NordaVel;

namespace FormulaNations.Achievements
{
  /// <summary>
  /// An achievement reporter for Google's Play accounts.
  /// </summary>
  public class GooglePlayAchievementReporter : AchievementReporter
  {

    /// <summary>
    /// Whether the current report has been completed or not.
    /// </summary>
    protected bool completed;

    /// <summary>
    /// The default progress for achievements.
    /// </summary>
    protected float progress = 100;

    /// <summary>
    /// Initializes a new instance of the <see cref="GooglePlayAchievementReporter"/> class.
    /// </summary>
    public GooglePlayAchievementReporter ()
    {
    }

		/// <summary>
		/// Unlocks the specified achievement.
		/// </summary>
		/// <returns>The unlock.</returns>
		/// <param name="achievement">Achievement.</param>
		public IEnumerator unlock (Achievement achievement)
		{
			// Reporting 100 percent progress through Social unlocks the achievement outright.
			return report(
				() => Social.ReportProgress (achievement.id, progress, onCompleted)
			);
		}

		/// <summary>
		/// Increment the specified achievement.
		/// </summary>
		/// <returns>The increment.</returns>
		/// <param name="achievement">Achievement.</param>
		public IEnumerator increment (IncrementalAchievement achievement)
		{
			// Increments go straight to the Play Games platform instance rather than through
			// Social.
			return report(
				() => PlayGamesPlatform.Instance.IncrementAchievement (achievement.id, achievement.increment, onCompleted)
			);
		}

		/// <summary>
		/// Raises the completed event with the given success.
		/// </summary>
		/// <param name="success">Success.</param>
		protected void onCompleted (bool success)
		{
			// The success flag is ignored, so a failed report ends the wait just as a successful
			// one does.
			completed = true;
		}

		/// <summary>
		/// Report the specified achievement with the sent action.
		/// </summary>
		/// <param name="sent">Action that reports this achievement.</param>
		protected IEnumerator report (Action sent)
		{
			// The flag is reset before sending, so a callback that fires during sent() is not
			// wiped out afterwards. One flag serves the whole instance, so reports must run one at
			// a time.
			completed = false;

			sent();

			// The do-while always yields at least one frame. If the callback never arrives, the
			// loop never ends.
			do {
				yield return null;
			} while(!completed);
		}
  }
}
