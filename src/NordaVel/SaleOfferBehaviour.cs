/*
 * Shows a coins sale popup when no rate popup is due, the store is initialized, the daily bonus is
 * not open and the Sales singleton reports a sale ready. The offer is built when the component
 * starts and again on each later enable, from an amount chosen by Sales and a product chosen by
 * the store.
 */
using NordaVel;
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel
{
	public class SaleOfferBehaviour : BaseBehaviour
	{
		[SerializeField]
		private IAPManager purchasing;
		[SerializeField]
		private SalePopupBehaviour sale;
		[SerializeField]
		private RateOurGameBehaviour rate;
		[SerializeField]
		private ShowDailyBonusBehaviour dailyBonus;

		private static NumberFormat format = new NumberFormat ();
		private static string packText = "{0:#,0} pack";
		private Sales sales;
		private bool isStarted;

		protected override void Awake()
		{
			sales = Singleton<Sales> .GetInstance ();
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies ();
			IsAssigned (purchasing);
			IsAssigned (sale);
			IsAssigned (rate);
			IsAssigned (dailyBonus);
			IsAssigned (sales);
		}

		protected void OnEnable()
		{
			// OnEnable runs before Start on the first activation, so the flag makes that first
			// pass wait for Start.
			if (isStarted) {
				Init ();
			}
		}

		protected void OnDisable()
		{
		}

		protected void Start()
		{
			isStarted = true;
			Init ();
		}

		protected void Init()
		{
			if (IsReadyForPopup()) {
				uint amount = sales.GenerateSaleAmount (purchasing);
				CoinsSale product = purchasing.GetCoinsSale(amount);
				// The sale is generated from the amount of the returned product, not from the
				// requested amount.
				Sale offer = sales.GenerateSale (product.amount);
				string text = string.Format (format.info, packText, product.amount);

				sale.SetCoinsSale (product, offer, text);
				sale.Open ();
			}
		}

		protected bool IsReadyForPopup()
		{
			return !IsRatePopupReady () && IsShopReady () && !IsDailyBonusReady () && sales.IsSaleReady ();
		}

		protected bool IsRatePopupReady()
		{
			return rate.IsReadyForPopup ();
		}

		protected bool IsDailyBonusReady()
		{
			return dailyBonus.IsOpened ();
		}

		protected bool IsShopReady()
		{
			return purchasing.IsInitialized ();
		}
	}
}
