/*
 * Decal button variant that shows the decal's price in a required Text, filled after the base has
 * set the decal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel.Customizations {
    public class BuyDecalButton: CarDecalButton {
        [SerializeField] private Text price;

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(price);
        }

        public override void SetDecal(CarDecal decal) {
            base.SetDecal(decal);
            // Relies on base.SetDecal having assigned this.decal first.
            price.text = this.decal.GetPrice().ToString();
        }
    }
}
