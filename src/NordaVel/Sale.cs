/*
 * Serializable timed sale holding the coin amount, length in seconds, Unix start time in seconds
 * and type.
 */
using System;

namespace NordaVel
{
	[Serializable]
	public class Sale
	{
		public uint amount;
		public uint duration;
		public ulong timestamp;
		public SaleType type;

		public Sale(uint amount, uint duration, ulong timestamp, SaleType type)
		{
			this.amount = amount;
			this.duration = duration;
			this.timestamp = timestamp;
			this.type = type;
		}

		public static Sale CreateEmpty()
		{
			return new Sale(0, 0, 0, SaleType.Random);
		}

		public bool IsEmpty()
		{
			// Any zero field counts as empty, so the sale from CreateEmpty is always empty.
			return amount == 0 || duration == 0 || timestamp == 0;
		}
	}
}
