using Race;

/// <summary>
/// Stores the information of a single player with its points
/// </summary>
public class PointsLeaderboardRow : LeaderboardRow
{
	public uint points;

    public PointsLeaderboardRow(TrackRank placement, string nickname, uint nationality, uint points) 
        : base(placement, nickname, nationality)
    {	
        this.points = points;
    }

    /// <summary>
    /// Returns points string value
    /// </summary>
    /// <returns></returns>
    public override string GetValue()
    {
        // Points are shown as a plain number without the grouped format.
        return this.points.ToString();
    }
}
