/*
 * Shows one special offer's title and prices. BuyPack requests the stored product id from the
 * IAPManager and closes the popup.
 */
namespace NordaVel {
    using UnityEngine;
    using UnityEngine.UI;

    public class SpecialOfferPopupBehaviour : BasePopupBehaviour {
        [SerializeField] private Text title;
        [SerializeField] private Text salePrice;
        [SerializeField] private Text originalPrice;
        [SerializeField] private IAPManager purchasing;
        string id;
        
        public void SetSpecialOffer(
            string id, string title,
            string sale, string original
        ) {
            // BuyPack uses this id, so SetSpecialOffer must be called before the buy button is
            // used.
            this.id = id;
            this.title.text    = title;
            this.salePrice.text     = sale;
            this.originalPrice.text = original;
        }
        
        public void BuyPack() {
            this.purchasing.BuyProductID(this.id);
            
            base.Close();
        }
    }
}
