/*
 * Shows one coin sale and lets the player buy it. SetCoinsSale fills the texts and stores the
 * product id that BuyPack passes to the IAPManager. While enabled, the popup copies the countdown
 * text into the timeout label. It also closes itself when the shared Sales object reports that the
 * sale has ended.
 */
namespace NordaVel {
    using UnityEngine;
    using UnityEngine.UI;
    using Engine;

    public class SalePopupBehaviour : BasePopupBehaviour {
        [SerializeField] private Text title;
        [SerializeField] private Text salePrice;
        [SerializeField] private Text originalPrice;
        [SerializeField] private Text percentage;
        [SerializeField] private Text timeout;
        [SerializeField] private SalesCountdownBehaviour countdown;
        [SerializeField] private IAPManager purchasing;
        private Sales sales;
        private string id;

        protected override void Awake() {
            // Fetched before base.Awake runs, so the field is already set by then;
            // CheckDependencies also asserts it.
            this.sales = Singleton<Sales>.GetInstance();

            base.Awake();
        }
        
        protected override void CheckDependencies() {
            base.CheckDependencies();
            
            IsAssigned(this.title);
            IsAssigned(this.salePrice);
            IsAssigned(this.originalPrice);
            IsAssigned(this.percentage);
            IsAssigned(this.timeout);
            IsAssigned(this.countdown);
            IsAssigned(this.purchasing);
            IsAssigned(this.sales);
        }
        
        protected void OnEnable() {
            this.countdown.OnChange += this.UpdateTimeout;
            // These subscriptions pair with OnDisable. A disabled popup neither updates its timer
            // nor closes when the sale ends.
            this.sales.OnSaleEnd += this.Close;
        }
        
        protected void OnDisable() {
            this.countdown.OnChange -= this.UpdateTimeout;
            this.sales.OnSaleEnd -= this.Close;
        }
        
        protected void UpdateTimeout(string timeout) {
            this.timeout.text = timeout;
        }
        
        public void SetCoinsSale(
            CoinsSale coins, Sale activeSale, string title
        ) {
            this.id             = coins.product;
            this.title.text     = title;
            this.salePrice.text     = coins.price;
            this.originalPrice.text = coins.originalPrice;
            this.percentage.text    = coins.percentage;
        }
        
        public void BuyPack() {
            // The purchase uses the id from the last SetCoinsSale call. The popup then closes
            // without waiting for the purchase result.
            this.purchasing.BuyProductID(this.id);
            
            base.Close();
        }
    }
}
