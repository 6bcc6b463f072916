/*
 * Formats the number with the format string set in the inspector, e.g. "{0} pts" turns 5 into "5
 * pts".
 */
using UnityEngine;

namespace NordaVel
{
	public class RollingFormattedNumber : RollingNumberFormat
	{
		public string format;

		public override string Format(int number)
		{
			return string.Format(format, number);
		}
	}
}
