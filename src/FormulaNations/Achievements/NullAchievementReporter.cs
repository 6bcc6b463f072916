using UnityEngine;
using System.Collections;

namespace FormulaNations.Achievements
{
  /// <summary>
  /// A achievement reporter for doing nothing.
  /// </summary>
  public class NullAchievementReporter : AchievementReporter
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="NullAchievementReporter"/> class.
    /// </summary>
    public NullAchievementReporter ()
    {
    }

		/// <summary>
		/// Does nothing with the specified achievement.
		/// </summary>
		/// <returns>The unlock.</returns>
		/// <param name="achievement">Achievement.</param>
		public IEnumerator unlock (Achievement achievement)
		{
			// Waits one frame instead of ending at once, so the caller still resumes a frame
			// later, as it would after a real report.
			yield return null;
		}

		/// <summary>
		/// Does nothing with the specified achievement.
		/// </summary>
		/// <returns>The increment.</returns>
		/// <param name="achievement">Achievement.</param>
		public IEnumerator increment (IncrementalAchievement achievement)
		{
			// Same one-frame wait as unlock, with nothing reported.
			yield return null;
		}
  }
}
