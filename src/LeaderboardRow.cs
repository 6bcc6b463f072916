/// <summary>
/// Abstract leaderboard entry holding a placement, a nickname and a nationality number. Subclasses
/// supply the score text through GetValue. Rows compare by placement alone, and ToString prints
/// placement, a dot, the nickname and the value.
/// </summary>
public abstract class LeaderboardRow
{
    public TrackRank placement { get; private set; }
    public string nickname { get; private set; }
    public uint nationality { get; private set; }

    public LeaderboardRow(TrackRank placement, string nickname, uint nationality)
    {
        this.placement = placement;
        this.nickname = nickname;
        this.nationality = nationality;
    }

    public abstract string GetValue();

    public virtual int CompareTo(LeaderboardRow other)
    {
        return placement.CompareTo(other.placement);
    }

    public override string ToString()
    {
        return string.Format("{0}. {1} {2}", placement, nickname, GetValue());
    }
}
