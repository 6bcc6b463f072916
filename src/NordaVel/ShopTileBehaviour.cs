/*
 * Shows or hides a shop tile's sale corner to match the Sales singleton. Each time the tile is
 * enabled it sets the state from IsSaleActive, then follows the sale begin and end events while
 * enabled.
 */
using NordaVel;
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel
{
	public class ShopTileBehaviour : BaseBehaviour
	{
		[SerializeField]
		private GameObject saleCorner;

		private Sales sales;

		protected override void Awake()
		{
			sales = Singleton<Sales> .GetInstance ();
			base.Awake ();
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies ();
			IsAssigned (sales);
		}

		protected void OnEnable()
		{
			sales.OnSaleBegin += ShowSaleCorner;
			sales.OnSaleEnd += HideSaleCorner;
			Init ();
		}

		protected void OnDisable()
		{
			sales.OnSaleBegin -= ShowSaleCorner;
			sales.OnSaleEnd -= HideSaleCorner;
		}

		protected void Init()
		{
			if (sales.IsSaleActive ()) {
				ShowSaleCorner ();
			} else {
				HideSaleCorner ();
			}
		}

		protected void ShowSaleCorner()
		{
			saleCorner.SetActive (true);
		}

		protected void HideSaleCorner()
		{
			saleCorner.SetActive (false);
		}
	}
}
