/// <summary>
/// A tile that passes a personal best and trophy times to its trophy.
/// </summary>
public class TrackTileBehaviour : TileBehaviour
{
    public TrackTrophyBehaviour trophy;


    public void SetTrophy(TrackTime personalBest, TrackTrophyTimes times)
    {
        trophy.SetTrophy(personalBest, times);
    }
}
