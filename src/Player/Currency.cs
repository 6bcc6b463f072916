/*
 * Formats a currency amount for display with k and M suffixes, using the shared NumberFormat's
 * culture info for separators.
 */
using System;

namespace Player
{

public class Currency
{

    ulong value;

    ulong start;

    private static NumberFormat format = new NumberFormat();

    public Currency(ulong value, ulong start = 10000)
    {
        this.value = value;
        this.start = start;
    }

    public override string ToString()
    {
        if (99000000ul < value) {
            return "99+ M";
        }
        // Whole millions are truncated: 12,345,678 shows as "12 M".
        if (10000000ul <= value) {
            return String.Format(format.info, "{0} M", ((float)(value - (value % 1000000ul))) / 1000000);
        }
        // Truncated to tens of thousands: 1,234,567 shows as "1.23 M".
        if (1000000ul <= value) {
            return String.Format(format.info, "{0:#.##} M", ((float)(value - (value % 10000ul))) / 1000000);
        }
        // Whole thousands are kept: 123,456 shows as "123 k".
        if (100000ul < value) {
            return String.Format(format.info, "{0} k", ((float)(value - (value % 1000ul))) / 1000);
        }
        if (value < start) {
            return value.ToString("#,0", format.info);
        }
        // Amounts from start up to 100,000 are truncated to hundreds: 12,345 shows as "12.3 k".
        // The ",1" sets a field width, not decimals.
        return String.Format(format.info, "{0,1} k", ((float)(value - (value % 100ul))) / 1000);
    }

}
}
