/*
 * Button that holds one Addon and raises onClick with it. SetAddon also renames the game object
 * after the asset.
 */
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class AddonButton: BaseBehaviour {
        [HideInInspector] public AddonEvent onClick;
        protected Addon addon;

        protected override void Awake() {
            // The event is created in Awake, so listeners must subscribe after Awake has run.
            onClick = new AddonEvent();
            base.Awake();
        }

        public virtual void SetAddon(Addon addon) {
            this.addon = addon;
            this.gameObject.name = addon.name;
        }

        public void OnClick() {
            // Passes whatever addon is currently set, which is null if SetAddon was never called.
            onClick.Invoke(addon);
        }
    }
}
