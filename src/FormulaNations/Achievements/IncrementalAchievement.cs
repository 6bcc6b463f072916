using System.Collections;
using System;

namespace FormulaNations.Achievements
{
  /// <summary>
  /// An achievement that gets incremented.
  /// </summary>
  public class IncrementalAchievement : Achievement
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="IncrementalAchievement"/> class.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="increment">How much to increment by.</param>
    /// <param name="isCompleted">The checking delegate on this achievement.</param>
    public IncrementalAchievement (string id, int increment, Func<object, bool> isCompleted, AchievementReporter reporter)
      : base (id, isCompleted, reporter)
    {
      // The same amount is passed to the reporter every time the predicate holds.
      this.increment = increment;
    }

		/// <summary>
		/// Gets or sets how much this achievement should be incremented by.
		/// </summary>
		/// <value>How much this is incremented by.</value>
    public int increment { get; private set; }

    /// <summary>
    /// Report this achievement to the reporter.
    /// </summary>
    protected override IEnumerator report ()
    {
      // Overrides the base unlock, so a satisfied predicate advances progress by increment instead
      // of unlocking the achievement.
      yield return reporter.increment(this);
    }
  }
}
