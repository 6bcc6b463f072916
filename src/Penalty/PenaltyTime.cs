/*
 * Holds a penalty in seconds and shows it rounded up to whole seconds.
 */
using System;

namespace Penalty
{

public class PenaltyTime
{

    float seconds;

    public PenaltyTime(float seconds)
    {
        this.seconds = seconds;
    }

    public float getSeconds()
    {
        return seconds;
    }

    public float getWholeSeconds()
    {
        // Rounds up, so 2.1 becomes 3 and -2.9 becomes -2.
        return (float)Math.Ceiling(seconds);
    }

    public bool isEmpty()
    {
        return (ushort)getWholeSeconds() == 0;
    }

    public override string ToString()
    {
        // The positive/negative sections give "+ 3 sec" and "- 2 sec", and zero uses the first
        // section, giving "+ 0 sec".
        return String.Format("{0:+ 0;- 0} sec", getWholeSeconds());
    }

}
}
