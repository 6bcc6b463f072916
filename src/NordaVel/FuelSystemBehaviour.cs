/*
 * Publishes the canister countdown's total seconds through OnCountdownUpdate every updateFrequency
 * seconds.
 */
using UnityEngine;

namespace NordaVel
{
	/// <summary>
	/// Fuel System Behaviour
	/// </summary>
	public class FuelSystemBehaviour : NordaVel.Engine.BaseBehaviour
	{
		[SerializeField] private float updateFrequency = 1f;

		private float timeSinceLastUpdate = 0f;

		private FuelState fuelState;

		private CanisterCountdownBehaviour countdown;

		public System.Action <uint> OnCountdownUpdate;

		protected override void Awake()
		{
			fuelState = FuelState.GetInstance ();
			
			countdown = GetComponent <CanisterCountdownBehaviour> ();
			
			base.Awake ();
		}
		
		protected override void CheckDependencies ()
		{
			base.CheckDependencies ();
			
			IsAssigned (fuelState);
			IsAssigned (countdown);
		}
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update ()
		{
			timeSinceLastUpdate += Time.deltaTime;
			
			if (updateFrequency <= timeSinceLastUpdate)
			{
				CountdownUpdate ();

				// Resetting to zero instead of subtracting drops the overshoot: with a frequency
				// of 1 and a frame at 1.2 s, the next update comes about 1 s later. Time.deltaTime
				// stays at zero while timeScale is 0.
				timeSinceLastUpdate = 0;
			}
		}

		private void CountdownUpdate ()
		{
			if (null != OnCountdownUpdate)
			{
				OnCountdownUpdate (countdown.GetTotalSeconds ());
			}
		}
	}
}
