/*
 * Makes the fuel header button clickable only when FuelState is initialized and PlayerState's
 * DidFinishMultiplayerOnce returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVel.Engine;

namespace NordaVel
{	
	/// <summary>
	/// Fuel Header Button Behaviour
	/// </summary>
	[RequireComponent (typeof(Button))]
	public class FuelHeaderButtonBehaviour : BaseBehaviour
	{
		private Button button;

		private FuelState fuel;

		private PlayerState player;

		protected override void Awake()
		{
			button = GetComponent <Button> ();

			fuel = FuelState.GetInstance ();
			player = PlayerState.GetInstance ();
			
			base.Awake ();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies ();
			
			IsAssigned (button);
			IsAssigned (fuel);
			IsAssigned (player);
		}

		// MonoBehaviour

		protected void OnEnable ()
		{
			ToggleButton ();

			// Only multiplayer race changes trigger a re-check; fuel initialization on its own is
			// picked up at the next enable or race change.
			player.OnMultiplayerRacesChange.AddListener (ToggleButton);
		}

		protected void OnDisable ()
		{
			player.OnMultiplayerRacesChange.RemoveListener (ToggleButton);
		}

		// Button

		protected void ToggleButton ()
		{
			button.interactable = IsButtonEnabled ();
		}

		public bool IsButtonEnabled ()
		{
			return fuel.IsInitialized () && player.DidFinishMultiplayerOnce ();
		}
	}
}
