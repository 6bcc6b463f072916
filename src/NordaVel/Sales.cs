using System;
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel
{
	/// <summary>
	/// Sales module is a gateway for all of the sales related events, it handles Random Sales and Custom Sales
	/// 
	/// it is designed to trigger events when we reach time intervals stored in serializable fields
	/// it works independently and is called internally only when it occurs on a next View
	/// when it occcurs on a View it automatically sets a next Timer or a next Countdown which Loaders reads from and triggers Timer.OnDone event
	/// </summary>
	public class Sales : Singleton<Sales>
	{
		/// <summary>
		/// Timings are in seconds and are set by CreateFromFiles. nextTierChance is kept between 0
		/// and 1.
		/// </summary>
		[Header("Configuration")]
		[SerializeField]
		private uint duration;

		[SerializeField]
		private uint showSaleAfter;

		[SerializeField]
		private uint customSaleAfter;

		[SerializeField]
		private uint randomSaleAfter;

		[SerializeField]
		private float nextTierChance;

		[Header("Funds")]
		[SerializeField]
		private uint insufficientFundsAmount;

		[SerializeField]
		private ulong insufficientFundsTimestamp;

		/// <summary>
		/// saleAmount is a coin amount, not a pack. Zero means no sale and makes FixedUpdate skip
		/// all checks.
		/// </summary>
		[Header("Sale")]
		[SerializeField]
		private uint saleAmount;

		[SerializeField]
		private uint saleDuration;

		[SerializeField]
		private ulong saleTimestamp;

		[SerializeField]
		private SaleType saleType;

		[SerializeField]
		private bool saleStarted;

		[SerializeField]
		private bool saleEnded;

		/// <summary>
		/// now is refreshed only by SetSaleOffer and FixedUpdate, and IsSaleActive compares against
		/// it, so it can lag the clock by up to one fixed step.
		/// </summary>
		[Header("Debug")]
		[SerializeField]
		private ulong now;

		/// <summary>
		/// triggered in FixedUpdate when sale timestamp is reached and designer configured a sale
		/// </summary>
		public Action OnSaleBegin;

		/// <summary>
		/// triggered in FixedUpdate when sale timestamp is reached and designer configured a sale and sales time finished
		/// </summary>
		public Action OnSaleEnd;

		/// <summary>
		/// this is triggered in TriggerSaleBought method which is call from IAPManager when we receive a response from a server
		/// after a player that bought a sale
		/// </summary>
		public Action OnSaleBought;

		protected Sales() { }

		/// <summary>
		/// this method is called only once at the start of LogosView
		/// 
		/// loads save file and initializes all of the timings using configuration files serialized with object
		/// </summary>
		/// <param name="duration">time for which sale is available to buy (in seconds)</param>
		/// <param name="showSaleAfter">countdown time after which sale is triggered when we receive insufficient funds popup (in seconds)</param>
		/// <param name="customSaleAfter">time we have to wait before we can trigger random sale after a player bought a coin pack that was offered to him/her by a sale (in seconds)</param>
		/// <param name="randomSaleAfter">time we have to wait before a next sale is triggered (in seconds)</param>
		/// <param name="nextTierChance">chance of us receiving a next coin pack after triggering a custom sale (between 0 and 1)</param>
		public static void CreateFromFiles(uint duration, uint showSaleAfter, uint customSaleAfter, uint randomSaleAfter, float nextTierChance)
		{
			var instance = Sales.GetInstance();
			var offer = SaleOffer.CreateEmpty();
			// With no saved offer the sale timestamp is set to now. Since duration is zero, the
			// first random sale becomes ready randomSaleAfter seconds after the first launch.
			var previous = GameSettings.settings.loadFromJson<SaleOffer>(offer);
			if (previous != null) {
				offer = previous;
			} else {
				offer.sale.timestamp = instance.GetTimestamp();
			}

			instance.SetTimings(duration, showSaleAfter, customSaleAfter, randomSaleAfter);
			instance.SetNextTierChance(nextTierChance);
			instance.SetSaleOffer(offer);
		}

		/// <summary>
		/// set all of the timings
		/// </summary>
		/// <param name="duration">time for which sale is available to buy (in seconds)</param>
		/// <param name="showSaleAfter">countdown time after which sale is triggered when we receive insufficient funds popup (in seconds)</param>
		/// <param name="customSaleAfter">time we have to wait before we can trigger random sale after a player bought a coin pack that was offered to him/her by a sale (in seconds)</param>
		/// <param name="randomSaleAfter">time we have to wait before a next sale is triggered (in seconds)</param>
		protected void SetTimings(uint duration, uint showSaleAfter, uint customSaleAfter, uint randomSaleAfter)
		{
			this.duration = duration;
			this.showSaleAfter = showSaleAfter;
			this.customSaleAfter = customSaleAfter;
			this.randomSaleAfter = randomSaleAfter;
		}

		/// <summary>
		/// set percentage of next tier chance 
		/// </summary>
		/// <param name="chance">number between 0 and 1</param>
		protected void SetNextTierChance(float chance)
		{
			this.nextTierChance = Mathf.Clamp01(chance);
		}

		/// <summary>
		/// set Sale Offer based on persisted or default/empty values
		/// </summary>
		/// <param name="offer">persisted or empty sale offer</param>
		public void SetSaleOffer(SaleOffer offer)
		{
			now = GetTimestamp();
			this.insufficientFundsAmount = offer.funds.amount;
			this.insufficientFundsTimestamp = offer.funds.timestamp;
			this.saleAmount = offer.sale.amount;
			this.saleDuration = offer.sale.duration;
			this.saleTimestamp = offer.sale.timestamp;
			this.saleType = offer.sale.type;
		}

		/// <summary>
		/// getter of the insufficient funds amount
		/// </summary>
		/// <returns>amount of coins player is still missing after one of the coin slots is marked as full</returns>
		public uint GetInsufficientFunds()
		{
			return this.insufficientFundsAmount;
		}

		/// <summary>
		/// saves an amount of coins missing and timestamp
		/// 
		/// method implements a protective guard and prevents custom sale from being generated when we are still under a cooldown period
		/// of a previous sale (eg. if a sale ended half a minute ago we are in a cooldown period and can't trigger any more sales)
		/// </summary>
		/// <param name="amount">amount of coins missing</param>
		/// <param name="timestamp">timestamp (in seconds) of a popup</param>
		public void SetInsufficientFunds(uint amount, ulong timestamp)
		{
			// Ignored while the previous sale or its cooldown lasts, including the exact end
			// second. With a sale started at 1000, duration 3600 and customSaleAfter 600,
			// shortfalls are dropped until after 5200.
			if (GetTimestamp() <= GetCustomSaleCooldownEnd()) {
				return;
			}

			this.insufficientFundsAmount = amount;
			this.insufficientFundsTimestamp = timestamp;
		}

		/// <summary>
		/// get end of a period (forbidden time) that follows the end of a sale
		/// </summary>
		/// <returns>timestamp (in seconds)</returns>
		protected ulong GetCustomSaleCooldownEnd()
		{
			// With no duration the end is the sale timestamp itself and no cooldown is added.
			var end = this.saleTimestamp;
			if (this.saleDuration != 0) {
				end += this.saleDuration + this.customSaleAfter;
			}

			return end;
		}

		/// <summary>
		/// save an amount of coins thats missing and current timestamp when player walks away from a popup after a full slot (as a result of too
		/// just make sure that popup exists)
		/// 
		/// this also activates sale countdown
		/// </summary>
		/// <param name="amount">amount of coins missing</param>
		public void SetInsufficientFundsNow(uint amount)
		{
			SetInsufficientFunds(amount, GetTimestamp());
		}

		/// <summary>
		/// method that lower value of insufficient funds  value. not cross 0.
		/// </summary>
		/// <param name="amount">amonut to decrease by, amount of single rubys has been sold</param>
		public void LowerInsufficientFunds(uint amount)
		{
			var result = (int) (insufficientFundsAmount - amount);
			insufficientFundsAmount = (uint) Mathf.Max(0, result);
			// Clearing the timestamp at zero turns off the custom sale path in IsSaleReady.
			if (insufficientFundsAmount == 0) {
				insufficientFundsTimestamp = 0;
			}
		}

		/// <summary>
		/// setter aof sale fileds.
		/// </summary>
		/// <param name="amount">amount of coin packs awarded after successful sale transaction</param>
		/// <param name="duration">time for which sale is available to buy (in seconds)</param>
		/// <param name="timestamp">timestamp (in seconds) of a popup</param>
		/// <param name="type">type of sale</param>
		public void SetSale(uint amount, uint duration, ulong timestamp, SaleType type)
		{
			this.saleAmount = amount;
			this.saleDuration = duration;
			this.saleTimestamp = timestamp;
			this.saleType = type;
		}

		/// <summary>
		/// setter of sale values using current timestamp
		/// </summary>
		/// <param name="amount">amount of coin packs awarded after successful sale transaction</param>
		/// <param name="duration">time for which sale is available to buy (in seconds)</param>
		public void SetSaleNow(uint amount, uint duration, SaleType type)
		{
			SetSale(amount, duration, GetTimestamp(), type);
		}

		/// <summary>
		/// returns the Unix time stamp in seconds
		/// </summary>
		/// <returns>current in-game (UTC) timestamp in UInt</returns>
		private ulong GetTimestamp()
		{
			// Whole seconds since the Unix epoch in UTC, with the fraction truncated.
			return (ulong) DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		}

		/// <summary>
		/// save settings to the file
		/// 
		/// this method is triggered by Unity when the application quits
		/// </summary>
		void OnApplicationQuit()
		{
			// Only these six values persist. saleStarted and saleEnded are not saved.
			var offer = SaleOffer.Create(insufficientFundsAmount, insufficientFundsTimestamp, saleAmount, saleDuration, saleTimestamp, saleType);
			GameSettings.settings.saveAsJson(offer);
		}

		/// <summary>
		/// triggered each frame, checks if a sale begin or end event should be triggered but is done so only once
		/// 
		/// OnFixedUpdate is ran at constant 50Hz rate or 50 frames per second!
		/// </summary>
		void FixedUpdate()
		{
			now = GetTimestamp();

			if (saleAmount <= 0) {
				return;
			}

			// Begin and end each fire once per generated sale, because GenerateSale resets both
			// flags. Returning here puts the end event on a later tick, even when the sale has
			// already expired.
			if (!saleStarted && saleTimestamp <= now) {
				saleStarted = true;

				if (OnSaleBegin != null) {
					OnSaleBegin();
				}

				return;
			}

			if (!saleEnded && saleTimestamp + saleDuration <= now) {
				saleEnded = true;
				
				if (OnSaleEnd != null) {
					OnSaleEnd();
				}

				return;
			}
		}

		/// <summary>
		/// this method is called from IAPManager when a player successfully buys a sale
		/// </summary>
		public void TriggerSaleBought()
		{
			if (OnSaleBought != null) {
				OnSaleBought();
			}

			// Shortens the sale so it ends now: the new duration is the elapsed time. A sale
			// started 1000 s ago with 3600 s has 2600 remaining, and its duration becomes 1000.
			// The event fires first, so listeners still see the full sale.
			saleDuration = (uint) (saleDuration - GetRemainingTime());
		}

		/// <summary>
		/// checks if last sale or low coins popup offer happened before randomSaleAfter
		/// </summary>
		/// <returns>true if random sale should last for over randomSaleAfter seconds otherwise returns false</returns>
		public bool IsSaleReady()
		{
			// A custom sale needs both a shortfall and its timestamp, and it becomes ready
			// showSaleAfter seconds after the shortfall. Otherwise a random sale becomes ready
			// randomSaleAfter seconds after the last sale ended; a sale at 1000 lasting 3600 with
			// randomSaleAfter 7200 is ready after 11800.
			var isCustomSale = 0 < insufficientFundsAmount && 0 < insufficientFundsTimestamp;

			if (isCustomSale) {
				return insufficientFundsTimestamp + showSaleAfter < GetTimestamp();
			}

			return saleTimestamp + saleDuration + randomSaleAfter < GetTimestamp();
		}

		/// <summary>
		/// method used by Shop, MainMenu and AddCurrencyAnimation to check if salte is acitve (now is above sale)
		/// </summary>
		/// <returns>true if sale is available false otherwise</returns>
		public bool IsSaleActive()
		{
			// Strict bounds make this false at the exact start and end seconds, and for a zero
			// amount.
			return saleAmount != 0 && saleTimestamp < now && now < saleTimestamp + saleDuration;
		}

		/// <summary>
		/// method used to check if we should pick next tier coins amount
		/// </summary>
		/// <returns>true if insufficient funds amount fileld is set, this indicates that sale was custom</returns>
		protected bool IsCustomSale()
		{
			return 0 < insufficientFundsAmount;
		}

		/// <summary>
		/// generate sale amount
		/// 
		/// this will result returning a new amount or the same amount as before
		/// </summary>
		/// <param name="purchasing">purchasing module with a list of in app purchases</param>
		/// <returns>new coins amount</returns>
		public uint GenerateSaleAmount(IAPManager purchasing)
		{
			// GetCoinsProduct returns the first pack from index 1 whose amount is at least the
			// argument. Adding one to that pack's amount makes later lookups land on the next pack
			// up, or on the last one.
			if (IsCustomSale()) {
				if (UnityEngine.Random.value < nextTierChance) {
					return purchasing.GetCoinsSale(insufficientFundsAmount).amount + 1;
				}

				// Otherwise the shortfall itself is used, which lookups map to the smallest pack
				// that covers it.
				return this.insufficientFundsAmount;
			}

			// Passing the current amount lets GetRandomSaleAmount avoid the pack equal to it.
			return purchasing.GetRandomSaleAmount(this.saleAmount);
		}

		/// <summary>
		/// called once a walk away from insufficient funds popup is triggered (player either watched a vide
		/// or refused to) or when random sale time is out
		/// </summary>
		/// <param name="amount">new coins amount</param>
		/// <returns>timer countdown with a best countdown time available</returns>
		public Sale GenerateSale(uint amount)
		{
			// The type must be read before the shortfall is cleared below, since IsCustomSale
			// depends on it.
			var type = IsCustomSale() ? SaleType.Custom : SaleType.Random;
			
			insufficientFundsAmount = 0;
			insufficientFundsTimestamp = 0;
			// Resetting the flags lets FixedUpdate raise OnSaleBegin and OnSaleEnd again for this
			// sale.
			saleStarted = false;
			saleEnded = false;

			// Every new sale starts now and uses the configured duration.
			SetSaleNow(amount, duration, type);

			return new Sale(saleAmount, saleDuration, saleTimestamp, saleType);
		}

		/// <summary>
		/// get active sale fileds wrapped up in a single object
		/// </summary>
		/// <returns>empty sale if sale has finished</returns>
		public Sale GetActiveSale()
		{
			// Ended sales come back empty, with amount zero and type Random.
			if (GetRemainingTime() <= 0) {
				return Sale.CreateEmpty();
			}

			return new Sale(saleAmount, saleDuration, saleTimestamp, saleType);
		}

		/// <summary>
		/// returns remaining seconds for sale to finish, zero or less once the sale has finished
		/// </summary>
		/// <returns>seconds remaining</returns>
		public long GetRemainingTime()
		{
			// Remaining time is duration minus elapsed: timestamp 1000, duration 300 and now 1100
			// give 200. Past the end it goes negative.
			var seconds = (long) (GetTimestamp() - saleTimestamp);

			return saleDuration - seconds;
		}
	}
}
