/*
 * Carries the number of trophies earned, as an unsigned count.
 */
namespace FormulaNations.Achievements
{
  public class EarnedTrophyData
  {
    public uint trophies;
  }
}
