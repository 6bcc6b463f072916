/*
 * Shows the remaining canister countdown as text. FreeFuelButtonBehaviour feeds CountdownChange
 * while free fuel is not ready, and clicking the button does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using NordaVel.Engine;

namespace NordaVel.Fuel
{
	/// <summary>
	/// Timer Button Behaviour
	/// </summary>
	[RequireComponent (typeof (Button))]
	public class TimerButtonBehaviour : BaseBehaviour
	{
		[SerializeField] private Text timer;
		
		private Button button;
		
		protected override void Awake()
		{
			button = GetComponent <Button> ();
			
			base.Awake ();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies ();
			
			IsAssigned (button);
		}

		// CountdownListener
		
		public void CountdownChange (string countdown)
		{
			timer.text = countdown;
		}

		// OnClick
		
		public void OnClick ()
		{
			// noop
		}
	}
}
