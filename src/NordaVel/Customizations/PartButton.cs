/*
 * A button showing a Part's icon and name. Clicking raises onClick with that part so a listener
 * can react to it. SetPart must be called before the first click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class PartButton: BaseBehaviour {
        [SerializeField] private Image icon;
        [SerializeField] private Text title;
        [HideInInspector] public PartEvent onClick;
        private Part part;

        protected override void Awake() {
            onClick = new PartEvent();
            base.Awake();
        }

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(icon);
            IsAssigned(title);
        }

        public void SetPart(Part part) {
            this.part          = part;
            icon.sprite        = part.sprite;
            title.text         = part.name;
            // Renaming the GameObject makes each button identifiable by part name in the
            // hierarchy.
            this.gameObject.name = part.name;
        }

        public void OnClick() {
            onClick.Invoke(part);
        }
    }
}
