/*
 * Serializable record of the coins a player lacked and when; Sales treats zero values as no
 * shortfall.
 */
using System;

namespace NordaVel
{
	[Serializable]
	public class InsufficientFunds
	{
		public uint amount;
		public ulong timestamp;

		public InsufficientFunds(uint amount, ulong timestamp)
		{
			this.amount = amount;
			this.timestamp = timestamp;
		}

		public static InsufficientFunds CreateEmpty()
		{
			return new InsufficientFunds(0, 0);
		}
	}
}
