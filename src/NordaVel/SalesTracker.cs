using UnityEngine;
using Tracking;
using NordaVel;
using NordaVel.Engine;

namespace NordaVel
{
	/// <summary>
	/// report events listening to the sale begin and sale bought triggers in Sales module
	/// </summary>
	public class SalesTracker : BaseBehaviour
	{
		/// <summary>
		/// These strings are the sale type and action labels sent to analytics. Renaming them
		/// changes the reported events.
		/// </summary>
		private static string CustomSale = "CustomSale";
		private static string RandomSale = "RandomSale";
		private static string SaleGenerated = "Generated";
		private static string SaleBought = "Bought";

		/// <summary>
		/// reference to a tracking service
		/// </summary>
		[SerializeField]
		private AnalyticsInitializer tracker;

		/// <summary>
		/// object used to store persistent state of our game and that provides a list of sale triggers
		/// </summary>
		private Sales sales;

		/// <summary>
		/// analytics provider
		/// 
		/// assigend at OnStart
		/// </summary>
		private Analytics analytics;

		protected override void Awake()
		{
			sales = Sales.GetInstance();

			base.Awake();
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies();
			
			IsAssigned(tracker);
			IsAssigned(sales);
		}

		protected void OnEnable()
		{
			sales.OnSaleBegin += LogSaleBegin;
			sales.OnSaleBought += LogSaleBought;
		}

		protected void OnDisable()
		{
			sales.OnSaleBegin -= LogSaleBegin;
			sales.OnSaleBought -= LogSaleBought;
		}

		protected void Start()
		{
			this.analytics = tracker.analytics;
		}

		/// <summary>
		/// triggered by Sales.OnSaleBegin event
		/// </summary>
		protected void LogSaleBegin()
		{
			// OnSaleBegin is raised once the sale timestamp is reached, so this reports the sale
			// as it goes live.
			LogSaleEvent(SaleGenerated);
		}

		/// <summary>
		/// triggered by Sales.OnSaleBought event
		/// </summary>
		protected void LogSaleBought()
		{
			// Sales raises OnSaleBought before shortening the sale, so the active sale is still
			// reported with its amount and type.
			LogSaleEvent(SaleBought);
		}

		/// <summary>
		/// common event module for all of the triggers
		/// </summary>
		/// <param name="action">action that triggered an event</param>
		protected void LogSaleEvent(string action)
		{
			// A finished sale is read as empty, which logs type RandomSale and amount zero.
			var sale = sales.GetActiveSale();
			analytics.LogSale(GetType(sale.type), action, sale.amount);
		}

		/// <summary>
		/// helper method to look up "magic constants" (readable)
		/// </summary>
		/// <param name="type">sale type</param>
		/// <returns>string representation of the sale</returns>
		protected string GetType(SaleType type)
		{
			// Any type other than Custom is reported as RandomSale.
			if (type == SaleType.Custom) {
				return CustomSale;
			}

			return RandomSale;
		}
	}
}
