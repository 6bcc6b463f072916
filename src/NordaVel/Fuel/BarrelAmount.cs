/*
 * Shows the current fuel amount on a RollingNumber. When enabled it jumps straight to the stored
 * amount, then animates each later change over animationLength seconds, listening to FuelState
 * only while enabled.
 */
using UnityEngine;

using NordaVel.Engine;

namespace NordaVel.Fuel
{
    /// <summary>
	/// Barrel Amount
    /// </summary>
    [RequireComponent (typeof (RollingNumber))]
    public class BarrelAmount : BaseBehaviour
    {
		[SerializeField] private float animationLength;

        private FuelState fuel;
        
        private RollingNumber number;

        protected override void Awake()
        {
            fuel = FuelState.GetInstance ();

            // Components
            number = GetComponent <RollingNumber> ();

            base.Awake ();
        }

        protected override void CheckDependencies ()
        {
            base.CheckDependencies ();

			IsAssigned (fuel);
			IsAssigned (number);
        }

        // MonoBehaviour

        protected void OnEnable ()
        {
            fuel.OnAmountChange += HandleAmountChange;
			// Set without animation, so a re-enabled display does not roll from a stale value.
			number.SetImmediateNumber (fuel.GetAmount ());
        }
        
        protected void OnDisable ()
        {
            fuel.OnAmountChange -= HandleAmountChange;
        }

        // Events

        protected void HandleAmountChange (byte amount)
        {
			number.SetNumber (amount, animationLength);
        }
    }
}
