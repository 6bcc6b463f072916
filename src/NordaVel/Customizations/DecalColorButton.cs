/*
 * A button that shows one car colour slot's label and swatch. When clicked, it raises onClick with
 * the stored slot so a listener can edit that colour. SetCarColor must be called first, or the
 * click reports the default slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class DecalColorButton: BaseBehaviour {
        [SerializeField] private Text title;
        [SerializeField] private Image color;
        private CarColors carColor;
        [HideInInspector] public CarColorEvent onClick;

        protected override void Awake() {
            // Created in code because it is hidden from the inspector. It is null until Awake
            // runs, so listeners can only be added after that.
            onClick = new CarColorEvent();
            base.Awake();
        }

        public void SetCarColor(CarColors carColor, Color color) {
            this.carColor = carColor;
            title.text    = ColorTitle(carColor);
            this.color.color = color;
        }

        /// <summary>
        /// Maps each slot to a fixed label. Any value that is not Primary, Secondary, Tertiary or
        /// Main falls through to the addons label.
        /// </summary>
        private string ColorTitle(CarColors carColor) {
            if (carColor == CarColors.Primary) {
                return "color A";
            }
            else if(carColor == CarColors.Secondary) {
                return "color B";
            }
            else if (carColor == CarColors.Tertiary) {
                return "color C";
            }
            else if (carColor == CarColors.Main) {
                return "main color";
            }
            return "addons";
        }

        public void OnClick() {
            onClick.Invoke(carColor);
        }
    }

    public class CarColorEvent: UnityEvent<CarColors> {}
}
