/*
 * Buys an addon through the server. It keeps the addon in a field while the request is pending, so
 * OnDone and GetPurchasePrice can read it.
 */
using System;

namespace NordaVel.Customizations {
    public class AddonPurchaser: BasePurchaser {
        private Addon addon;
        public Action<Addon> onSuccess;

        public void Buy(Addon addon) {
            this.addon = addon;
            server.UnlockAddon(addon.id, addon.price, OnDone);
        }

        protected override void OnDone(Response response) {
            // Only code 201 counts as success and reaches onSuccess; every other code goes to the
            // base handling.
            if (response.code == 201) {
                if (onSuccess != null) {
                    onSuccess(addon);
                }
            }
            else {
                base.OnDone(response);
            }
            // Cleared after every reply, so the addon is only known between Buy and its reply, and
            // a second Buy before then replaces it.
            addon = null;
        }

        protected override uint GetPurchasePrice() {
            return addon.price;
        }
    }
}
