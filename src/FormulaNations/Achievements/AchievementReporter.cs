/*
 * Contract for reporting achievements; each call returns a coroutine to run.
 */
using System.Collections;

namespace FormulaNations.Achievements
{
  public interface AchievementReporter
  {
    IEnumerator unlock(Achievement achievement);
    IEnumerator increment(IncrementalAchievement achievement);
  }
}
