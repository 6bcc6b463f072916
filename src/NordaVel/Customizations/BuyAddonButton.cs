/*
 * Addon button that also shows the addon's price in a required Text, filled after the base has set
 * the addon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel.Customizations {
    public class BuyAddonButton: AddonButton {
        [SerializeField] private Text price;

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(price);
        }

        public override void SetAddon(Addon addon) {
            base.SetAddon(addon);
            // Reads this.addon, which base.SetAddon has just assigned, so the base call must come
            // first.
            price.text = this.addon.GetPrice().ToString();
        }
    }
}
