using System;
using UnityEngine;
using UnityEngine.UI;
using NordaVel;
using NordaVel.Engine;

namespace NordaVel
{
	/// <summary>
	/// Store product ids of one offer. discounted is also the value stored to avoid repeating the
	/// offer.
	/// </summary>
	[Serializable]
	public class SpecialOffer
	{
		public string original;
		public string discounted;
	}

	public class SpecialOfferBehaviour : BaseBehaviour
	{
		static System.Random random = new System.Random();
		static NumberFormat format = new NumberFormat();

		[SerializeField]
		private IAPManager purchasing;

		[SerializeField]
		private SpecialOfferPopupBehaviour sale;

		[SerializeField]
		private RateOurGameBehaviour rate;

		[SerializeField]
		private uint timeLimit;

		[SerializeField]
		private SpecialOffer[] offers;

		private PreferenceStorage prefs;
		private Session session;
		private string lastOpenedKey = "SpecialOfferLastOpened";
		private string lastOfferKey = "SpecialOfferLastOffer";

		protected override void Awake()
		{
			prefs = new PlayerPreferences();
			session = Session.GetInstance();
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies();

			IsAssigned(purchasing);
			IsAssigned(sale);
			IsAssigned(prefs);
			IsAssigned(session);
		}

		public void Start()
		{
			// Shown at most once per Start, and never when the rate-game popup is due.
			if (IsReadyForPopup()) {
				var offer = GetRandomOffer();
				int coins = purchasing.GetCoinsAmount(offer.discounted);
				string count = string.Format(format.info, "{0:#,0} pack", coins);
				string salePrice = purchasing.GetLocalizedPriceString(offer.discounted);
				string price = purchasing.GetLocalizedPriceString(offer.original);
				sale.SetSpecialOffer(offer.discounted, count, salePrice, price);
				sale.Open();

				// Clearing the game-time flag and saving the time and offer means the next popup
				// needs a new game-time flag, timeLimit seconds and a different offer.
				session.SetSpecialOfferGameTime(false);
				prefs.SetString(lastOpenedKey, GetNow().ToString());
				prefs.SetString(lastOfferKey, offer.discounted);
				prefs.Save();
			}
		}

		protected bool IsReadyForPopup()
		{
			return !IsRatePopupReady() && IsShopReady() && IsAfterGameTime() && IsTimePassed();
		}

		protected bool IsRatePopupReady()
		{
			return rate.IsReadyForPopup();
		}

		protected bool IsShopReady()
		{
			return this.purchasing.IsInitialized();
		}
		
		protected bool IsAfterGameTime()
		{
			return session.GetSpecialOfferGameTime();
		}

		/// <summary>
		/// checks if the time limit has passed since the popup was last opened
		/// </summary>
		protected bool IsTimePassed()
		{
			// The default last-open date in 1970 makes the first check pass for any timeLimit.
			return this.timeLimit <= (this.GetNow() - this.GetLastOpen()).TotalSeconds;
		}

		/// <summary>
		/// gets current time
		/// </summary>
		protected DateTime GetNow()
		{
			return DateTime.Now.ToUniversalTime();
		}

		/// <summary>
		/// gets when the popup was last opened
		/// </summary>
		protected DateTime GetLastOpen()
		{
			// The time is written and parsed in the current culture's format. Subtraction ignores
			// DateTime.Kind, so the parsed value compares with UTC now as it is.
			return DateTime.Parse(prefs.GetString(lastOpenedKey, "1970-01-01 00:00:00"));
		}

		/// <summary>
		/// picks a random special offer that is not equal to the previous special offer
		/// </summary>
		protected SpecialOffer GetRandomOffer()
		{
			var previous = prefs.GetString(lastOfferKey, string.Empty);
			var exceptIndex = GetOfferIndex(previous);
			// Draws from the offers minus the previous one, then shifts indexes at or past it up
			// by one. With 4 offers and previous index 1, draws 0, 1 and 2 map to 0, 2 and 3.
			var result = random.Next(this.offers.Length - ( exceptIndex < 0?0:1));
			result += result < exceptIndex || exceptIndex < 0 ? 0 : 1;

			return this.offers[result];
		}

		/// <summary>
		/// gets the index of the special offer with the given discounted id
		/// </summary>
		/// <returns>-1 if no offer matches</returns>
		protected int GetOfferIndex(string id)
		{
			int result = -1;
			for (int i = 0; i < offers.Length; i++) {
				// With duplicate ids the last match wins.
				if(offers[i].discounted == id) {
					result = i;
				}
			}

			return result;
		}
	}
}
