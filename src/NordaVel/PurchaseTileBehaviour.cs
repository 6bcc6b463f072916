/*
 * Shows one store coin pack and starts its purchase on click. SetData stores the product id and
 * IAP manager and copies the pack's sprite, amount, ad-free flag, layout and hot marker into the
 * UI. OnClick passes the stored id to BuyProductID. The price text is set on enable and set again
 * whenever the manager raises OnInit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel
{
    /// <summary>
    /// Handles the behaviour for the Buy Tiles in the Store
    /// </summary>
    public class PurchaseTileBehaviour : Engine.BaseBehaviour 
    {
        [SerializeField]
        protected IAPManager purchasing; ///< IAp manager script reference
        [SerializeField]
        private RectTransform rect;
        [SerializeField] 
        private Image background;
        [SerializeField]
        private Image noAdsSticker;
        [SerializeField]
        protected Image corner;
        [SerializeField]
        protected Text highlight;
        [SerializeField] 
        private Text coins;
        [SerializeField] 
        private Text price;

        protected string productId; ///< The ID from the products in In-App-Purchases

        protected override void CheckDependencies()
        {
            base.CheckDependencies();

            // productId has no serialized value; only SetData assigns it.
            IsAssigned(productId);
            IsAssigned(purchasing);
            IsAssigned(background);
            IsAssigned(noAdsSticker);
            IsAssigned(corner);
            IsAssigned(highlight);
            IsAssigned(coins);
            IsAssigned(price);
            IsAssigned(rect);
        }

        protected virtual void OnEnable()
        {
            this.LocalizePrice();
            // Subscribed after the immediate call, so the price is also refreshed once the manager
            // finishes initializing.
            purchasing.OnInit += LocalizePrice;
        }

        protected virtual void OnDisable()
        {
            purchasing.OnInit -= LocalizePrice;
        }
            
        protected virtual void LocalizePrice()
        {
            price.text = purchasing.GetLocalizedPriceString(productId);
        }

        public void OnClick()
        {
            this.purchasing.BuyProductID(this.productId);
        }

        /// <summary>
        /// Sets the data to the UI.
        /// </summary>
        /// <param name="data">Store definition</param>
        public virtual void SetData(CoinsProduct data, IAPManager purchasing)
        {
            // This id is used both for the localized price and for the purchase.
            productId = data.original;

            // Replaces the serialized manager; OnEnable and OnDisable subscribe through whichever
            // manager is held at that moment.
            this.purchasing = purchasing;

            this.background.sprite = data.background;
            // The amount is shown through TrackPrice's text form, not as a raw number.
            this.coins.text = (new TrackPrice(data.amount)).ToString();

            // Keep off if ads not disabled
            this.noAdsSticker.gameObject.SetActive(data.disableAds);

            // Position and size come from the product data, so each tile's layout is set per
            // product.
            rect.anchoredPosition3D = data.position;
            rect.sizeDelta = data.size;

            // A hot pack shows the corner with the shared text; otherwise the text is cleared and
            // the corner hidden.
            if (data.hot)
            {
                ShowHotCorner();
            }
            else
            {
                ShowNoCorner();
            }
        }

        /// <summary>
        /// Hides corner highlights
        /// </summary>
        protected void ShowNoCorner()
        {
            this.highlight.text = string.Empty;
            this.corner.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows hot corner highlights
        /// </summary>
        protected void ShowHotCorner()
        {
            this.highlight.text = HotCornerText;
            this.corner.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shared by every tile as the hot corner label.
        /// </summary>
        private static string HotCornerText = "hot";
    }
}
