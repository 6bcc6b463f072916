/*
 * Asks the server to initialize fuel for a new player, raises OnFuelInitialized once it succeeds,
 * and retries on failure.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NordaVel
{
	/// <summary>
	/// Fuel Initializer Behaviour
	/// </summary>
	public class FuelInitializerBehaviour : NordaVel.Engine.BaseBehaviour
	{
		byte retries;

		private Api server;

		[HideInInspector] public UnityEvent OnFuelInitialized;
		
		protected override void Awake()
		{
			server = NordaVel.Engine.Singleton <Api>.GetInstance ();
		
			base.Awake ();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies ();

			IsAssigned (server);
		}
		
		// FuelInitializer
		
		public void NewPlayer ()
		{
			retries = 0;

			server.InitFuel (FuelInitialized);
		}
		
		protected void FuelInitialized (Response response)
		{
			// CREATED fills FuelState with the returned amount and marks it initialized; OK raises
			// the event without touching FuelState.
			if (response.code == ResponseCode.CREATED)
			{
				RefuelResponseData json = JsonUtility.FromJson <RefuelResponseData> (response.body);

				// Pre-fill the fuel state
				FuelState fuel = FuelState.GetInstance ();
				fuel.SetInitialized (true);
				fuel.SetAmount ((byte) json.fuel.amount);

				OnFuelInitialized.Invoke ();
			}
			else if (response.code == ResponseCode.OK)
			{
				OnFuelInitialized.Invoke ();
			}
			else
			{
				StartCoroutine (Retry ());
			}
		}
		
		protected System.Collections.IEnumerator Retry ()
		{
			// Pre-increment: failures one and two retry after two seconds and the third stops.
			// That makes at most three requests per NewPlayer call, after which OnFuelInitialized
			// is not raised.
			if (++retries == 3)
			{
				yield break;
			}

			yield return new WaitForSeconds (2f);

			server.InitFuel (FuelInitialized);
		}
	}
}
