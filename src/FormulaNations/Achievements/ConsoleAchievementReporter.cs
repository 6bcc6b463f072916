using UnityEngine;
using System.Collections;

namespace FormulaNations.Achievements
{
  /// <summary>
  /// A achievement reporter for logging to the console.
  /// </summary>
  public class ConsoleAchievementReporter : AchievementReporter
  {
    
    /// <summary>
    /// A time delay for any response from the achievement reporter.
    /// </summary>
    protected float delay;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConsoleAchievementReporter"/> class.
    /// </summary>
    public ConsoleAchievementReporter (float delay = 0.5f) : base ()
    {
      // Seconds to wait before logging; the default is half a second.
      this.delay = delay;
    }
			
		/// <summary>
		/// Unlocks the specified achievement.
		/// </summary>
		/// <returns>The unlock.</returns>
		/// <param name="achievement">Achievement.</param>
		public IEnumerator unlock (Achievement achievement)
		{
			// WaitForSeconds follows scaled time, so the log never appears while Time.timeScale is
			// zero.
			yield return new WaitForSeconds(delay);
				
			Debug.Log("Unlocked: " + achievement.id);
		}

		/// <summary>
		/// Increment the specified achievement.
		/// </summary>
		/// <returns>The increment.</returns>
		/// <param name="achievement">Achievement.</param>
		public IEnumerator increment (IncrementalAchievement achievement)
		{
			yield return new WaitForSeconds(delay);
				
			Debug.Log("Incremented: " + achievement.id);
		}
  }
}
