using System.Globalization;
using UnityEngine;

/// <summary>
/// Number format with a non-breakable space as group separator and a comma as decimal separator
/// </summary>
public class NumberFormat 
{
    public NumberFormat()
    {
        // The invariant culture is cloned because it is read-only; changing its separators in
        // place would throw.
        info = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        // A non-breaking space keeps a grouped number such as 1 234 567 on one line.
        info.NumberGroupSeparator = "\u00A0"; //Non-breakable space
        info.NumberDecimalSeparator = ",";
    }

    public NumberFormatInfo info
    {
        get;
        private set;
    }
}
