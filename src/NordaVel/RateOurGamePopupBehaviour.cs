/*
 * A rating popup that reports opening, postponing and rating through three optional callbacks.
 * Both buttons close the popup first, and rating also opens the app's Play Store page.
 */
namespace NordaVel {
    using System;
    using UnityEngine;

    /**
     * Rate Our Game Popup.
     *
     * Has the following buttons:
     *
     * - Rate now
     * - Not now
	 *
	 * Popup is actually a MessageBox for now.
     */
    public class RateOurGamePopupBehaviour : BasePopupBehaviour {
        public Action OnOpened;
        public Action OnPostponed;       
        public Action OnRated;

        protected override void Awake() {
            base.Awake();
        }
        
        protected override void CheckDependencies() {
            base.CheckDependencies();     
        }
        
        public override void Open() {
            base.Open();
            
            // Fires after base.Open, and only when a handler is assigned.
            if (null != this.OnOpened) {
                this.OnOpened();
            }
        }
        
        public void HandleRateLaterButton() {
            this.Close();
            
            if (null != this.OnPostponed) {
                this.OnPostponed();
            }
        }
        
        public void HandleRateNowButton() {
            this.Close();
            
            // The callback runs after the popup has closed and before the store page opens.
            if (null != this.OnRated) {
                this.OnRated();
            }

            // Android, use store page.
            Application.OpenURL(
                "https://play.google.com/store/apps/details?id=com.GarriVan.RaceFormulaNations");
        }
    }
}
