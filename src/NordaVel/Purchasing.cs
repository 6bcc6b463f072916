/*
 * Singleton that registers the nine consumable coin products with Unity IAP on Start and keeps the
 * controller and extension provider returned in OnInitialized. It passes each IStoreListener
 * callback on through a public delegate, which IAPManager subscribes to in OnEnable. A purchase
 * goes store, ProcessPurchase, Purchased handler; IAPManager returns Pending there and calls
 * ConfirmPendingPurchase later, after its server replies.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Tracking;
using NordaVel;
using NordaVel.Engine;

namespace NordaVel
{
	public class Purchasing : Singleton<Purchasing>, IStoreListener
	{
		/// <summary>
		/// Set only in OnInitialized; IsInitialized needs both this and the extension provider to
		/// be non-null.
		/// </summary>
		private IStoreController StoreController;
		private IExtensionProvider StoreExtensionProvider;

		public Action Initialized;
		public Action<InitializationFailureReason> InitializeFailed;
		/// <summary>
		/// A Func because the handler's result goes back to the store as the purchase outcome; with
		/// several handlers attached, only the last one's result is returned.
		/// </summary>
		public Func<PurchaseEventArgs, PurchaseProcessingResult> Purchased;
		public Action<Product, PurchaseFailureReason> PurchaseFailed;

		/// <summary>
		/// IAPManager maps these same ids to coin amounts and treats ids ending in _sale as sale
		/// purchases.
		/// </summary>
		public string PRODUCT_2000_COINS = "coins2000";
		public string PRODUCT_6000_COINS = "coins6000";
		public string PRODUCT_15000_COINS = "coins15000";
		public string PRODUCT_45000_COINS = "coins45000";
		public string PRODUCT_100000_COINS = "coins100000";
		public string PRODUCT_6000_COINS_SALE = "coins6000_sale";
		public string PRODUCT_15000_COINS_SALE = "coins15000_sale";
		public string PRODUCT_45000_COINS_SALE = "coins45000_sale";
		public string PRODUCT_100000_COINS_SALE = "coins100000_sale";

		protected Purchasing() { }

		protected override void Start()
		{
			base.Start();

			if (StoreController == null) {
				InitializePurchasing();
			}
		}

		protected void InitializePurchasing()
		{
			if (IsInitialized()) {
				return;
			}

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			builder.AddProduct(PRODUCT_2000_COINS, ProductType.Consumable);
			builder.AddProduct(PRODUCT_6000_COINS, ProductType.Consumable);
			builder.AddProduct(PRODUCT_15000_COINS, ProductType.Consumable);
			builder.AddProduct(PRODUCT_45000_COINS, ProductType.Consumable);
			builder.AddProduct(PRODUCT_100000_COINS, ProductType.Consumable);
			builder.AddProduct(PRODUCT_6000_COINS_SALE, ProductType.Consumable);
			builder.AddProduct(PRODUCT_15000_COINS_SALE, ProductType.Consumable);
			builder.AddProduct(PRODUCT_45000_COINS_SALE, ProductType.Consumable);
			builder.AddProduct(PRODUCT_100000_COINS_SALE, ProductType.Consumable);

			// Initialization completes asynchronously; the store later calls OnInitialized or
			// OnInitializeFailed on this listener.
			UnityPurchasing.Initialize(this, builder);
		}

		public bool IsInitialized()
		{
			return StoreController != null && StoreExtensionProvider != null;
		}

		public void BuyProductID(string productId)
		{
			// Does nothing when the store isn't ready, the id is unknown or the product can't be
			// bought, so no failure callback follows in those cases.
			if (IsInitialized()) {
				Product product = StoreController.products.WithID(productId);

				if (product != null && product.availableToPurchase) {
					StoreController.InitiatePurchase(product);
				}
			}
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			StoreController = controller;
			StoreExtensionProvider = extensions;

			if (Initialized != null) {
				Initialized();
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			if (InitializeFailed != null) {
				InitializeFailed(error);
			}
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			return Purchased(args);
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			if (PurchaseFailed != null) {
				PurchaseFailed(product, failureReason);
			}
		}

		/// <summary>
		/// Both assume OnInitialized has already run, since StoreController is used without a null
		/// check.
		/// </summary>
		public Product GetProduct(string productId)
		{
			return StoreController.products.WithID(productId);
		}

		public void ConfirmPendingPurchase(Product product)
		{
			StoreController.ConfirmPendingPurchase(product);
		}
	}
}
