/*
 * Button that holds one CarDecal and raises onClick with it. SetDecal also renames the game object
 * after the asset.
 */
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class CarDecalButton: BaseBehaviour {
        [HideInInspector] public CarDecalEvent onClick;
        protected CarDecal decal;

        protected override void Awake() {
            // Created in Awake, so listeners must subscribe after Awake has run.
            onClick = new CarDecalEvent();
            base.Awake();
        }

        public virtual void SetDecal(CarDecal decal) {
            this.decal = decal;
            this.gameObject.name = decal.name;
        }

        public void OnClick() {
            // Passes null if SetDecal was never called.
            onClick.Invoke(decal);
        }
    }
}
