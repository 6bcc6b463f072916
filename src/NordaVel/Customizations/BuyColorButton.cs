/*
 * Colour button variant that shows the dye's price. CheckDependencies requires the price Text, and
 * SetDye fills it after the base call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel.Customizations {
    public class BuyColorButton: ColorButton {
        [SerializeField] private Text price;

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(price);
        }

        public override void SetDye(CarColors carColor, Dye dye) {
            base.SetDye(carColor, dye);
            price.text = dye.GetPrice().ToString();
        }
    }
}
