/*
 * An addon button that also shows the addon's name in a label, set after the base class has stored
 * the addon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel.Customizations {
    public class OwnedAddonButton: AddonButton {
        [SerializeField] private Text title;

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(title);
        }

        public override void SetAddon(Addon addon) {
            base.SetAddon(addon);
            title.text = this.addon.name;
        }
    }
}
