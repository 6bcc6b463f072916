/*
 * Claims the free timed fuel refill. A click shows a loading indicator and asks the server,
 * through ServerRefuelingBehaviour, to add amount from the timer source. On success the
 * server-reported amount is added to FuelState and the free-fuel timer restarts. A full-capacity
 * reply only hides the indicator, and other failures are retried after a delay. The button is
 * clickable only while the configured amount fits into the remaining capacity.
 */
using UnityEngine;
using UnityEngine.UI;

using NordaVel.Engine;

namespace NordaVel.Fuel
{
	/// <summary>
	/// Pour Button Behaviour
	/// </summary>
	[RequireComponent (typeof (Button))]
	[RequireComponent (typeof (ServerRefuelingBehaviour))]
	public class PourButtonBehaviour : BaseBehaviour
	{
		[SerializeField] private byte amount;
		[SerializeField] private GameObject loading;

		[SerializeField] private byte maxReties;
		[SerializeField] private float retriesDelay;

		private FuelState fuel;
				
		private Button button;
		
		private ServerRefuelingBehaviour server;

		private byte retries;

		protected override void Awake()
		{
			fuel = FuelState.GetInstance ();

			button = GetComponent <Button> ();

			server = GetComponent <ServerRefuelingBehaviour> ();

			base.Awake ();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies ();
			
			IsAssigned (fuel);
			IsAssigned (button);
			IsAssigned (server);
		}

		// MonoBehaviour

		protected void OnEnable ()
		{
			ToggleButton ();
            
			fuel.OnAmountChange += HandleAmountChange;
			server.OnRefueled += PourFuel;
			server.OnRefuelFailed += RetryPersistPour;
			server.OnFullCapacity += FullCapacity;
		}

		protected void OnDisable ()
		{
			fuel.OnAmountChange -= HandleAmountChange;
			server.OnRefueled -= PourFuel;
			server.OnRefuelFailed -= RetryPersistPour;
			server.OnFullCapacity -= FullCapacity;
		}

		// Button

		protected void ToggleButton ()
		{
			button.interactable = fuel.HasFreeCapacity(amount);
		}

		// Events

		protected void HandleAmountChange (byte amount)
		{
			ToggleButton ();
		}

		// OnClick
		
		public void OnClick ()
		{
			PersistPour ();
		}
		
		protected void PersistPour ()
		{
			retries = 0;

			loading.SetActive (true);
			server.RefuelTimer (amount);
		}
		
		protected void RetryPersistPour ()
		{
			// Post-increment: with maxReties at 3, failures one to three schedule retries and the
			// fourth hides the indicator, so the server gets at most 1 + maxReties requests per
			// click.
			if (retries++ < maxReties)
			{
				StartCoroutine (DelayedRefuelTimer ());
				
				return;
			}

			loading.SetActive (false);
		}
		
		protected System.Collections.IEnumerator DelayedRefuelTimer ()
		{
			yield return new WaitForSeconds (retriesDelay);
			
			server.RefuelTimer (amount);
		}
		
		protected void FullCapacity ()
		{
			loading.SetActive (false);
		}
		
		protected void PourFuel (sbyte amount, ushort freeAfter)
		{
			loading.SetActive (false);

			// The parameter shadows the serialized amount field, so the amount the server returned
			// is what gets added.
			fuel.AddAmount ((byte) amount);

			// The free-after seconds are anchored to the current real time, so FuelState can count
			// them down from now.
			fuel.SetFreeAfter (freeAfter, Time.realtimeSinceStartup);
		}	
	}
}
