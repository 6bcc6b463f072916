using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Tracking;
using NordaVel;
using NordaVel.Engine;

/// <summary>
/// In-App Purchasing is an Unity package used to handle in-app purchases engine provides interface to Unity Cloud Build for secure payment validations for iOS and Android
/// this module is used to handle payment operations
/// this specific script is used to initialize Unity Cloud Build (UCB) and provide interface for all purchase operations to other modules and to persist payments on a server
/// </summary>
public class IAPManager : BaseBehaviour
{
	#region events
	/// <summary>
	/// triggered when store has been initialized
	/// </summary>
	public Action OnInit;

	/// <summary>
	/// triggered in ProcessPurchase, when payment has been successfully completed and persisted on a server
	/// </summary>
	public Action<uint> OnPurchase;
	#endregion

	#region serialized fields
	/// <summary>
	/// used to add coins to the balance
	/// </summary>
	[SerializeField]
	private PlayerBehaviour player;

	/// <summary>
	/// used to open a popup when all of the coin slots are full
	/// </summary>
	[SerializeField]
	private PopupsBehaviour popups;

	/// <summary>
	/// show an information popup when payment IAP fails, credentials are invalid or task that was not completed
	/// </summary>
	[SerializeField]
	private ErrorPopupBehaviour error;

	/// <summary>
	/// used in case persist operation fails to quit the game
	/// </summary>
	[SerializeField]
	private LoaderBehaviour loader;

	[SerializeField]
	private GameObject loading;

	/// <summary>
	/// reports all of the events to all interested parties (ie. services, behaviours, etc.)
	/// </summary>
	[SerializeField]
	private AnalyticsInitializer tracker;

	/// <summary>
	/// list of all of the In-App Purchases, this is used to configurate requests and validate response
	/// </summary>
	[SerializeField]
	private CoinsProduct[] coins;
	#endregion

	/// <summary>
	/// reference to a reports library that is intialized using object serialized as tracker
	/// this object is asssigned OnStart
	/// </summary>
	private Analytics analytics;

	/// <summary>
	/// reference to a server's api wrapper
	/// this object is asssigned OnStart
	/// </summary>
	private Api server;

	/// <summary>
	/// sales module used to separate special offer payments from other payments
	/// this object is asssigned OnAwake
	/// </summary>
	private Sales sales;

	/// <summary>
	/// purchasing module used to interact with a store (distribution platform)
	/// this object is asssigned OnAwake
	/// </summary>
	private Purchasing purchasing;

	/// <summary>
	/// dictionary of InAppPurchases, configuration only, values are used to validate API response, data from a server should not be trusted!
	/// this dictionary is populated at OnAwake
	/// </summary>
	private Dictionary<string, int> products;

	[Header("Popup messages")]
	[TextArea(3, 20)]
	public string successMessage;
	private static NumberFormat format = new NumberFormat();

	[TextArea(3, 20)]
	public string fraudulentMessage;

	[TextArea(3, 20)]
	public string failedMessage;

	[Serializable]
	protected class Receipt
	{
		public string Store;
		public string TransactionID;
		public string Payload;
	}

	[Serializable]
	protected class Payload
	{
		public string signature;
		public string json;
	}

	[Serializable]
	protected class Json
	{
		public string packageName;
		public string productId;
		public ulong purchaseTime;
		public byte purchaseState;
		public string purchaseToken;
	}

	protected override void Awake()
	{
		this.sales = Sales.GetInstance();
		var buy = Purchasing.GetInstance();

		this.products = new Dictionary<string, int>() {
			{ buy.PRODUCT_2000_COINS, 2000 },
			{ buy.PRODUCT_6000_COINS, 6000 },
			{ buy.PRODUCT_15000_COINS, 15000 },
			{ buy.PRODUCT_45000_COINS, 45000 },
			{ buy.PRODUCT_100000_COINS, 100000 },
			{ buy.PRODUCT_6000_COINS_SALE, 6000 },
			{ buy.PRODUCT_15000_COINS_SALE, 15000 },
			{ buy.PRODUCT_45000_COINS_SALE, 45000 },
			{ buy.PRODUCT_100000_COINS_SALE, 100000 }
		};

		this.purchasing = buy;
	}

	protected override void CheckDependencies()
	{
		base.CheckDependencies();

		IsAssigned(sales);
		IsAssigned(purchasing);
	}

	void Start()
	{
		server = Api.GetInstance();
		analytics = tracker.analytics;
	}

	protected void OnEnable()
	{
		purchasing.Initialized += OnInitialized;
		purchasing.Purchased += ProcessPurchase;
		purchasing.PurchaseFailed += OnPurchaseFailed;
	}

	protected void OnDisable()
	{
		purchasing.Initialized -= OnInitialized;
		purchasing.Purchased -= ProcessPurchase;
		purchasing.PurchaseFailed -= OnPurchaseFailed;
	}

	/// <summary>
	/// check if initialized will return true if store and provider objects are correctly persisted on a fits
	/// </summary>
	/// <returns>true when store is initialized and false when still loading</returns>
	public bool IsInitialized()
	{
		return purchasing.IsInitialized();
	}

	/// <summary>
	/// wrapper to initiate a "buy 2000 coins" purchase, this will trigger a payment popup is Unity Cloud Build is instructed to display it
	/// </summary>
	public void Buy2000Coins()
	{
		BuyProductID(purchasing.PRODUCT_2000_COINS);
	}

	/// <summary>
	/// wrapper to initiate a "buy 6000 coins" purchase, this will trigger a payment popup is Unity Cloud Build is instructed to display it
	/// </summary>
	public void Buy6000Coins()
	{
		BuyProductID(purchasing.PRODUCT_6000_COINS);
	}

	/// <summary>
	/// wrapper to initiate a "buy 15000 coins" purchase, this will trigger a payment popup is Unity Cloud Build is instructed to display it
	/// </summary>
	public void Buy15000Coins()
	{
		BuyProductID(purchasing.PRODUCT_15000_COINS);
	}

	/// <summary>
	/// wrapper to initiate a "buy 45000 coins" purchase, this will trigger a payment popup is Unity Cloud Build is instructed to display it
	/// </summary>
	public void Buy45000Coins()
	{
		BuyProductID(purchasing.PRODUCT_45000_COINS);
	}

	/// <summary>
	/// wrapper to initiate a "buy 100000 coins" purchase, this will trigger a payment popup is Unity Cloud Build is instructed to display it
	/// </summary>
	public void Buy100000Coins()
	{
		BuyProductID(purchasing.PRODUCT_100000_COINS);
	}

	/// <summary>
	/// initates a purchase with customized identificator
	/// </summary>
	/// <param name="productId">in-app id</param>
	public void BuyProductID(string productId)
	{
		purchasing.BuyProductID(productId);
	}

	/// <summary>
	/// Called when Unity IAP is ready to make purchases, step 3
	/// 
	/// Unity calls this function after result of UnityPurchasing.Initialize is 
	/// available. This result is separate - there may be asynchronous constraints
	/// on when this result is available, depending upon the platform.
	/// </summary>
	public void OnInitialized()
	{
		if (this.OnInit != null) {
			this.OnInit();
		}
	}

	/// <summary>
	/// Called when Unity IAP has a purchase ready for validation, step 4
	/// 
	/// Unity calls this function when a product has been purchased. Validate the 
	/// transaction receipt to ensure a fraudulent transaction / attempt has not 
	/// been made. Return PurchaseProcessingResult.Complete after all appropriate 
	/// product rewards have been made for the purchased product.
	/// </summary>
	/// <param name="args">purchase event interface</param>
	/// <returns>tells store if we are done with payment validation</returns>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		var productId = args.purchasedProduct.definition.id;
		var transactionId = args.purchasedProduct.transactionID;
		var coins = products[productId];

		var receipt = JsonUtility.FromJson<Receipt>(args.purchasedProduct.receipt);
		var payload = GetStorePayload(receipt);

		loading.SetActive(true);
		server.PurchaseCoins(productId, coins, transactionId, payload, OnPersisted);

		return PurchaseProcessingResult.Pending;
	}

	/// <summary>
	/// get store payload 
	/// </summary>
	/// <param name="receipt">receipt received from Unity</param>
	protected string GetStorePayload(Receipt receipt)
	{
		var payload = JsonUtility.FromJson<Payload>(receipt.Payload);
		var json = JsonUtility.FromJson<Json>(payload.json);
		return JsonUtility.ToJson(json);
	}

	/// <summary>
	/// Called when a purchase fails, step 4 (failure)
	/// </summary>
	/// <param name="product">purchased product</param>
	/// <param name="failureReason">reason why purchase failed</param>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		string message = "Your purchase failed for unknown reason, please try again later.";

		switch (failureReason)
		{
			case PurchaseFailureReason.DuplicateTransaction:
				message = "Purchase of this product was already processed by Google Store, please try to restart the game.";
				break;
			case PurchaseFailureReason.ExistingPurchasePending:
				message = "Purchase of this product is already being processed by Google Store, please try to restart the game.";
				break;
			case PurchaseFailureReason.PaymentDeclined:
				message = "Your payment was declined by Google Store.";
				break;
			case PurchaseFailureReason.ProductUnavailable:
				message = "This product is currently unavailable, please try again later.";
				break;
			case PurchaseFailureReason.PurchasingUnavailable:
				message = "Google Store is currently unavailable, please try again later.";
				break;
			case PurchaseFailureReason.UserCancelled:
				message = "You canceled your purchase.";
				break;
			case PurchaseFailureReason.Unknown:
			default: break;
		}

		error.Open(message);
	}

	/// <summary>
	/// get price without currency symbol
	/// </summary>
	/// <param name="productId">in-app product identificator</param>
	/// <returns>decimal value</returns>
	public Decimal GetLocalizedPrice(string productId)
	{
		if (!IsInitialized()) {
			return new Decimal(0);
		}

		return purchasing.GetProduct(productId).metadata.localizedPrice;
	}

	/// <summary>
	/// get price as a string with a currency symbol
	/// </summary>
	/// <param name="productId">in-app product identificator</param>
	/// <returns>string numeric value</returns>
	public string GetLocalizedPriceString(string productId)
	{
		if (!IsInitialized()) {
			return string.Empty;
		}

		return purchasing.GetProduct(productId).metadata.localizedPriceString;
	}

	/// <summary>
	/// get number of coins awarded for successful purchase
	/// </summary>
	/// <param name="productId">in-app product identificator</param>
	/// <returns>awarded coins</returns>
	public int GetCoinsAmount(string productId)
	{
		if (!IsInitialized()) {
			return 0;
		}

		return this.products[productId];
	}

	/// <summary>
	/// get data representation of a InAppPurchase 
	/// </summary>
	/// <param name="amount">newly awarded coins after successful payment</param>
	/// <returns>coin product</returns>
	protected CoinsProduct GetCoinsProduct(uint amount)
	{
		for (var i = 1; i < coins.Length; i++) {
			if (amount <= coins[i].amount) {
				return coins[i];
			}
		}

		return coins.Last();
	}

	/// <summary>
	/// get coins list, do not edit!
	/// </summary>
	/// <returns>coins</returns>
	public CoinsProduct[] GetCoinsProducts()
	{
		return this.coins;
	}

	/// <summary>
	/// get original numeric in-app purchase identificator
	/// </summary>
	/// <param name="amount">newly awarded coins after successful payment</param>
	/// <returns>string representation of 5 digit number</returns>
	public string GetOriginalId(uint amount)
	{
		if (!IsInitialized()) {
			return string.Empty;
		}

		return GetCoinsProduct(amount).original;
	}

	/// <summary>
	/// get special sale numeric in-app purchase identificator
	/// </summary>
	/// <param name="amount">newly awarded coins after successful payment</param>
	/// <returns>string representation of 5 digit number</returns>
	public string GetDiscountedId(uint amount)
	{
		if (!IsInitialized()) {
			return string.Empty;
		}

		return GetCoinsProduct(amount).discounted;
	}

	/// <summary>
	/// get sale percentage
	/// 
	/// based on price difference between default price and a sale price
	/// percentage is floored to the nearest 5 so if we get 3% it will be 0%, if we get 11% it will be 10%, 23% will be 20% and so on
	/// </summary>
	/// <param name="coins">coin in-app pack</param>
	/// <returns>sale percentage</returns>
	public byte GetSalePercentage(CoinsProduct coins)
	{
		var discounted = this.GetLocalizedPrice(coins.discounted);
		var original = this.GetLocalizedPrice(coins.original);
		if (original == 0) {
			return 0;
		}

		var percentage = Mathf.FloorToInt((float)(discounted / original) * 100);

		var reminder = percentage % 5;
		if (0 < reminder) {
			percentage += 5 - reminder;
		}

		return (byte)(100 - Mathf.Clamp(percentage, 0, 100));
	}

	/// <summary>
	/// generate object based on coins amount
	/// </summary>
	/// <param name="amount">newly awarded coins after successful payment</param>
	/// <returns>empty object if store is not initialized</returns>
	public CoinsSale GetCoinsSale(uint amount)
	{
		var coins = GetCoinsProduct(amount);
		var percentage = GetSalePercentage(coins);
		var sprice = GetLocalizedPriceString(coins.discounted);
		var price = GetLocalizedPriceString(coins.original);

		return new CoinsSale(coins.discounted, coins.amount, sprice, price, string.Format(saleFormat, percentage));
	}
	static string saleFormat = "{0}%";

	/// <summary>
	/// get random sale amount, based only on amount of coins (ie. InAppPurchase)
	/// 
	/// Special offer initialized from a Sales module, this method is called when a new special offer is generated
	/// when there was no previous special offer (previous equals 0) any in-app product except the lowest one can be picked
	/// </summary>
	/// <returns>amount</returns>
	public uint GetRandomSaleAmount(uint previous = 0)
	{
		if (previous == 0) {
			var lucky = UnityEngine.Random.Range(1, coins.Length);
			return coins[lucky].amount;
		}

		var next = UnityEngine.Random.Range(1, coins.Length - 1);
		if (previous <= coins[next].amount) {
			next++;
		}

		return coins[next].amount;
	}

	/// <summary>
	/// this method is initiated by ProcessPurchase and triggeres OnPurchase event if Api wrapper finished without errors
	/// 
	/// it can show 3 different popups and give our player coins, support payment request for inapp purchases and either normal or special offers
	/// it is also responsible for confirming a payment after successful coins addition
	/// </summary>
	/// <param name="response">persist request outcome</param>
	protected void OnPersisted(Response response)
	{
		this.loading.SetActive(false);
		if (response.code == 200) {
			var data = JsonUtility.FromJson<InAppPurchaseResponseData>(response.body);
			var result = this.purchasing.GetProduct(data.product);
			this.purchasing.ConfirmPendingPurchase(result);

			var amount = (uint)this.products[result.definition.id];
			this.error.Open(string.Format(format.info, successMessage, amount));
		} else if (response.code == 201) {
			var data = JsonUtility.FromJson<PurchaseCoinsResponseData>(response.body);
			var result = this.purchasing.GetProduct(data.data.product);
			this.purchasing.ConfirmPendingPurchase(result);

			var amount = (uint)this.products[result.definition.id];
			player.AddCurrency(amount);

			if (2000 < amount) {
				player.DisableAdverts();
			}

			player.Persist();

			this.error.Open(string.Format(format.info, successMessage, amount));
			if (data.data.product.EndsWith("_sale")) {
				sales.TriggerSaleBought();
			}

			if (this.OnPurchase != null) {
				this.OnPurchase(amount);
			}
		} else if (response.code == 422) {
			this.error.Open(fraudulentMessage);
		} else {
			this.popups.OpenConfirm(failedMessage, Quit, () => { });
			this.analytics.LogException("Failed to persist purchase on a server " + response.code, false);
		}
	}

	/// <summary>
	/// method called when persist operation fails in OnPersisted, this quits the game
	/// </summary>
	protected void Quit()
	{
		this.loader.Quit();
	}
}
