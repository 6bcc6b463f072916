/*
 * A decal button that also shows the decal's name in a label. CheckDependencies requires the
 * label, and it is filled after the base class stores the decal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel.Customizations {
    public class OwnedDecalButton: CarDecalButton {
        [SerializeField] private Text title;

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(title);
        }

        public override void SetDecal(CarDecal decal) {
            base.SetDecal(decal);
            title.text = this.decal.name;
        }
    }
}
