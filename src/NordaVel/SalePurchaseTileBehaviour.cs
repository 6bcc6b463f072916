/*
 * Purchase tile for a discounted coins product. It sells under the discounted product id, shows
 * the original price beside the sale price, labels its corner "sale" and shows countdown text fed
 * by the countdown's change events.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel
{
	public class SalePurchaseTileBehaviour : PurchaseTileBehaviour
	{
		[SerializeField]
		private Text originalPrice;
		[SerializeField]
		private Text timeout;
		[SerializeField]
		private SalesCountdownBehaviour countdown;

		private static string SaleCornerText = "sale";
		private string originalProductId;

		protected override void CheckDependencies()
		{
			base.CheckDependencies ();
			IsAssigned (originalPrice);
			IsAssigned (timeout);
			IsAssigned (countdown);
		}

		protected override void OnEnable()
		{
			base.OnEnable ();
			countdown.OnChange += UpdateRemainingTime;
		}

		protected override void OnDisable()
		{
			base.OnDisable ();
			countdown.OnChange -= UpdateRemainingTime;
		}

		protected void UpdateRemainingTime(string time)
		{
			timeout.text = time;
		}

		protected override void LocalizePrice()
		{
			base.LocalizePrice ();
			originalPrice.text = purchasing.GetLocalizedPriceString (originalProductId);
		}

		public override void SetData(CoinsProduct data, IAPManager purchasing)
		{
			base.SetData (data, purchasing);
			// Set after base.SetData so the discounted id replaces the id the base assigned;
			// LocalizePrice then uses both ids.
			productId = data.discounted;
			originalProductId = data.original;
			ShowSaleCorner ();
		}

		protected void ShowSaleCorner()
		{
			highlight.text = SaleCornerText;
			corner.gameObject.SetActive (true);
		}
	}
}
