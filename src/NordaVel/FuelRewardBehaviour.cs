/*
 * Shows or hides a reward panel depending on whether any fuel was granted. When it is shown, the
 * fuel and coin amounts go into two text fields through one shared format string.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVel.Engine;

namespace NordaVel
{
    /// <summary>
    /// Fuel reward panel behaviour.
    /// </summary>
    public class FuelRewardBehaviour : BaseBehaviour
    {
        /// <summary>
        /// Used for both texts, with the amount as argument 0.
        /// </summary>
        [SerializeField]
        private string format;
        /// <summary>
        /// Fuel amount text.
        /// </summary>
        [SerializeField]
        private Text fuelAmount;

        /// <summary>
        /// Coins amount text.
        /// </summary>
        [SerializeField]
        private Text coinsAmout;

        #region Initialization

        /// <summary>
        /// Check dependencies.
        /// </summary>
        protected override void CheckDependencies()
        {
            IsAssigned(fuelAmount);
            IsAssigned(coinsAmout);
        }

        #endregion Initialization

        public void SetAmount(byte fuel, ushort coins)
        {
            // A fuel of zero hides the panel and leaves both texts unchanged, so coins are shown
            // only with fuel; for example, SetAmount(0, 50) just deactivates.
            if(0 < fuel)
            {
                Activate();
                fuelAmount.text = string.Format(format, fuel);
                coinsAmout.text = string.Format(format, coins);
            }
            else
            {
                Deactivate();
            }
        }

        /// <summary>
        /// Activate.
        /// </summary>
        public void Activate()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Deactivate.
        /// </summary>
        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
