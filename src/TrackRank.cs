/*
 * Wraps an unsigned placing in which zero means no rank. It formats the placing with grouping and
 * an English ordinal suffix, and converts implicitly to string, int and uint.
 */
using System.Text.RegularExpressions;

public class TrackRank
{
    private uint rank;


    public TrackRank(uint rank)
    {
        this.rank = rank;
    }


    public static TrackRank CreateEmpty()
    {
        return new TrackRank(0);
    }


    public override string ToString()
    {
        // Zero is shown as dashes, and ToPlacement then adds no suffix.
        if (IsEmpty()) { return "---"; }

        string str = rank.ToString("#,#", format.info);
        // Each run of spaces left by the grouping becomes one non-breaking space, so a long rank
        // stays on one line.
        return Regex.Replace(str, " +", "\u00A0");
    }


    public string ToPlacement()
    {
        string placement = ToString();
        if (!IsEmpty()) { placement += GetSuffix(); }
        return placement;
    }


    public int CompareTo(TrackRank other)
    {
        return rank.CompareTo(other.rank);
    }


    public bool IsEmpty()
    {
        return rank == 0;
    }


    public uint GetValue()
    {
        return rank;
    }


    public static implicit operator string(TrackRank rank)
    {
        return rank.ToString();
    }


    public static implicit operator int(TrackRank rank)
    {
        return (int)rank.GetValue();
    }


    public static implicit operator uint(TrackRank rank)
    {
        return rank.GetValue();
    }


    public static TrackRank operator -(TrackRank a, TrackRank b)
    {
        return new TrackRank(a.rank - b.rank);
    }


    public string GetSuffix()
    {
        // Ranks ending in 11 to 13 take "th" whatever their last digit. So 112 gives "112th",
        // while 121 falls through to the switch and gives "121st".
        if (11 <= rank % 100 && rank % 100 <= 13)
        {
            return "th";
        }

        switch (rank % 10)
        {
            case 1:
                return "st";
            case 2:
                return "nd";
            case 3:
                return "rd";
            default:
                return "th";
        }
    }


    private static NumberFormat format = new NumberFormat();
}
