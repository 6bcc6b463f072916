/*
 * Builds the coins shop grid from the store's product list and shows a loading view until the
 * store is initialized. Tiles are rebuilt on the store's init event and when the Sales singleton
 * ends a sale. The price of each purchase is passed on to Sales.LowerInsufficientFunds.
 */
using NordaVel;
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel
{
	public class ShopBehaviour : BaseBehaviour
	{
		[SerializeField]
		private GameObject loading;
		[SerializeField]
		private GameObject products;
		[SerializeField]
		private IAPManager purchasing;
		[SerializeField]
		private PurchaseTileBehaviour smallTilePrefab;
		[SerializeField]
		private PurchaseTileBehaviour largeTilePrefab;
		[SerializeField]
		private SalePurchaseTileBehaviour saleTilePrefab;

		private Sales sales;

		protected override void Awake()
		{
			sales = Singleton<Sales> .GetInstance ();
			base.Awake ();
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies ();
			IsAssigned (loading);
			IsAssigned (products);
			IsAssigned (purchasing);
			IsAssigned (sales);
		}

		protected void OnEnable()
		{
			// Init runs before the handlers are attached, so an already initialized store gets its
			// grid at once instead of waiting for OnInit.
			Init ();
			purchasing.OnInit += ShowProducts;
			purchasing.OnPurchase += LowerInsufficientFunds;
			sales.OnSaleEnd += RefreshProducts;
		}

		protected void OnDisable()
		{
			purchasing.OnInit -= ShowProducts;
			purchasing.OnPurchase -= LowerInsufficientFunds;
			sales.OnSaleEnd -= RefreshProducts;
		}

		protected void Init()
		{
			if (IsShopReady()) {
				ShowProducts ();
			} else {
				ShowLoading ();
			}
		}

		protected void ShowLoading()
		{
			loading.SetActive (true);
			products.SetActive (false);
		}

		protected void ShowProducts()
		{
			CoinsProduct[] data = purchasing.GetCoinsProducts ();
			Sale sale = sales.GetActiveSale ();
			for (int i = 0; i < products.transform.childCount; i++) {
				// Destroy is deferred to the end of the frame, so childCount does not change
				// during the loop and every old tile is visited.
				Destroy(products.transform.GetChild(i).gameObject);
			}

			for(int i = 0; i < data.Length; i ++) {
				// When the active sale is for 6000, the 2000 product gets no tile at all.
				if (sale.amount == 6000 && data [i].amount == 2000) {
					continue;
				}

				PurchaseTileBehaviour tile;

				// The product matching the sale amount gets the sale tile; other products below
				// 10000 (e.g. 5000) get a small tile, and those of 10000 or more get a large one.
				if (data[i].amount == sale.amount) {
					tile = Instantiate<SalePurchaseTileBehaviour> (saleTilePrefab);
				} else if (data [i].amount < 10000) {
					tile = Instantiate<PurchaseTileBehaviour> (smallTilePrefab);
				} else {
					tile = Instantiate<PurchaseTileBehaviour> (largeTilePrefab);
				}

				tile.SetData (data [i], purchasing);
				tile.transform.SetParent (products.transform, false);
				tile.gameObject.SetActive (true);
			}

			loading.SetActive (false);
			products.SetActive (true);
		}

		protected void RefreshProducts()
		{
			if (IsShopReady ()) {
				ShowProducts ();
			}
		}

		protected bool IsShopReady()
		{
			return purchasing.IsInitialized ();
		}

		protected void LowerInsufficientFunds(uint price)
		{
			sales.LowerInsufficientFunds (price);
		}
	}
}
