/*
 * Bundles the insufficient-funds record and the current sale into one ISaveable object, which
 * Sales writes with saveAsJson on quit and reads back in CreateFromFiles.
 */
using System;
using UnityEngine;

namespace NordaVel
{
	[Serializable]
	public class SaleOffer : ISaveable
	{
		static string ObjectId = "sales";
		public InsufficientFunds funds;
		public Sale sale;

		public SaleOffer(InsufficientFunds funds, Sale sale)
		{
			this.funds = funds;
			this.sale = sale;
		}

		public static SaleOffer Create(uint fundsAmount, ulong fundsTimestamp, uint saleAmount, uint saleDuration, ulong saleTimestamp, SaleType type)
		{
			return new SaleOffer(new InsufficientFunds(fundsAmount, fundsTimestamp), new Sale(saleAmount, saleDuration, saleTimestamp, type));
		}

		/// <summary>
		/// Sales starts from this all-zero offer and stamps the current time on its sale when
		/// nothing was loaded.
		/// </summary>
		public static SaleOffer CreateEmpty()
		{
			var funds = InsufficientFunds.CreateEmpty();
			var sale = Sale.CreateEmpty();

			return new SaleOffer(funds, sale);
		}

		public string GetObjectId()
		{
			return ObjectId;
		}
	}
}
