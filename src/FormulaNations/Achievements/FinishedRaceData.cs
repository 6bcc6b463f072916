/*
 * Race results: top speed, penalty time and reaction time.
 */
namespace FormulaNations.Achievements
{
  public class FinishedRaceData
  {
    public ushort TopSpeed;
    public Penalty.PenaltyTime penalties;
    public float reactionTime;
  }
}
