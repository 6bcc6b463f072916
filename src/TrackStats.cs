/// <summary>
/// Holds a personal best time plus a national and a world TrackRank.
/// </summary>
public class TrackStats
{
	public float personalBest;
	public TrackRank nationalRank;
	public TrackRank worldRank;
}
