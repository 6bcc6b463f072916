using System.Collections;
using System;

namespace FormulaNations.Achievements
{
  /// <summary>
  /// An achievement base class.
  /// </summary>
  public class Achievement
  {

    /// <summary>
    /// The predicate on which this achievement is generated.
    /// </summary>
    protected Func<object, bool> isCompleted;

    /// <summary>
    /// The achievement reporter instance for reporting the achievement.
    /// </summary>
    protected AchievementReporter reporter;

    /// <summary>
    /// Initializes a new instance of the <see cref="Achievement"/> class.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="isCompleted">The checking delegate on this achievement.</param>
    /// <param name="reporter">An achievement reporter.</param>
    public Achievement (string id, Func<object, bool> isCompleted, AchievementReporter reporter)
    {
      this.id = id;

      this.isCompleted = isCompleted;
      this.reporter = reporter;
    }

		/// <summary>
		/// Gets or sets the identifier representing this achievement.
		/// </summary>
		/// <value>The identifier for this achievement.</value>
    public string id { get; private set; }

    /// <summary>
    /// Process the specified achievement.
    /// </summary>
    /// <param name="data">Data.</param>
    public IEnumerator process (object data)
    {
      // The predicate receives whatever data the caller passes; when it returns false, nothing is
      // reported and the routine ends without yielding.
      if(isCompleted(data)){
        // When run as a Unity coroutine, yielding the nested routine makes process wait until the
        // reporter has finished.
        yield return report ();
      }
    }

    /// <summary>
    /// Report this achievement to the reporter.
    /// </summary>
    protected virtual IEnumerator report ()
    {
      // Plain achievements unlock outright; IncrementalAchievement overrides this to increment
      // instead.
      yield return reporter.unlock(this);
    }
  }
}
