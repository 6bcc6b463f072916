/*
 * Formats the number with group separators taken from one NumberFormat shared by all instances,
 * e.g. 12000 as 12,000 when the separator is a comma.
 */
using UnityEngine;

namespace NordaVel
{
	public class RollingSeparatedNumber : RollingNumberFormat
	{
		private static NumberFormat formatter = new NumberFormat();
		private string format = "{0:#,0}";

		public override string Format(int number)
		{
			return string.Format (formatter.info, format, number);
		}
	}
}
