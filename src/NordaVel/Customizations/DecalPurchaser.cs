/*
 * Buys a decal through the server and keeps it until the reply arrives, so onSuccess can be handed
 * the bought decal.
 */
using System;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class DecalPurchaser: BasePurchaser {
        private CarDecal decal;
        public Action<CarDecal> onSuccess;

        public void Buy(CarDecal decal) {
            this.decal = decal;
            server.UnlockDecal(decal.GetId(), decal.GetPrice().value, OnDone);
        }

        protected override void OnDone(Response response) {
            // Only code 201 counts as success here, and other codes go to the base handler. The
            // decal is cleared only after the base handler runs, so GetPurchasePrice can still
            // read it there.
            if (response.code == 201) {
                if (onSuccess != null) {
                    onSuccess(decal);
                }
            }
            else {
                base.OnDone(response);
            }
            decal = null;
        }

        protected override uint GetPurchasePrice() {
            return decal.GetPrice().value;
        }
    }
}
