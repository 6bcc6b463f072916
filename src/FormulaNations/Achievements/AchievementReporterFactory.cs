using NordaVel;

namespace FormulaNations.Achievements
{
  /// <summary>
  /// A factory to return the correct type of reporter.
  /// </summary>
  public class AchievementReporterFactory
  {

    /// <summary>
    /// Initializes a new instance of the <see cref="AchievementReporterFactory"/> class.
    /// </summary>
    public AchievementReporterFactory ()
    {
    }

    /// <summary>
    /// Creates the achievement reporter based on the current state.
    /// </summary>
    /// <returns>The achievement reporter.</returns>
    public static AchievementReporter CreateReporter ()
    {
      // Each call reads the player state afresh. A player not on Google Play gets a reporter that
      // discards every report.
      if(PlayerState.GetInstance().IsGooglePlay()){
        return new GooglePlayAchievementReporter ();
      }else{
        return new NullAchievementReporter ();
      }
    }
  }
}
