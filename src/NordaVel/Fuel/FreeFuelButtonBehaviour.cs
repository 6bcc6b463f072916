/*
 * Swaps between the pour button and the timer button depending on whether free fuel is ready, and
 * starts the canister countdown while it is not. A FuelState timer change and the countdown
 * finishing both re-run this check, and countdown ticks are forwarded to the timer button's text.
 */
using UnityEngine;

using NordaVel.Engine;

namespace NordaVel.Fuel
{
	/// <summary>
	/// Free Fuel Button Behaviour
	/// </summary>
	[RequireComponent (typeof (CanisterCountdownBehaviour))]
	public class FreeFuelButtonBehaviour : BaseBehaviour
	{
		[SerializeField] private PourButtonBehaviour pour;
		[SerializeField] private TimerButtonBehaviour timer;
		
		private FuelState fuel;
		
		private CanisterCountdownBehaviour countdown;

		protected override void Awake()
		{
			fuel = FuelState.GetInstance ();

			countdown = GetComponent <CanisterCountdownBehaviour> ();

			base.Awake ();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies ();
			
			IsAssigned (pour);
			IsAssigned (timer);
			IsAssigned (fuel);
			IsAssigned (countdown);
		}

		// MonoBehaviour

		protected void OnEnable ()
		{
			// Checked once before subscribing, so the right button shows as soon as the object is
			// enabled.
			ToggleButtons ();
			
			fuel.OnTimerChange += ToggleButtons;
			countdown.OnChange += timer.CountdownChange;
			countdown.OnDone += ToggleButtons;
		}

		protected void OnDisable ()
		{
			fuel.OnTimerChange -= ToggleButtons;
			countdown.OnChange -= timer.CountdownChange;
			countdown.OnDone -= ToggleButtons;
		}

		// Button
		
		protected void ToggleButtons ()
		{
			bool freeFuelReady = fuel.IsFreeFuelReady();
			
			pour.gameObject.SetActive (freeFuelReady);
			timer.gameObject.SetActive (!freeFuelReady);
			
			// A pour that sets a positive free-after time raises OnTimerChange, which lands here,
			// shows the timer and restarts the countdown.
			if (!freeFuelReady)
			{
				countdown.Start ();
			}
		}
	}
}
