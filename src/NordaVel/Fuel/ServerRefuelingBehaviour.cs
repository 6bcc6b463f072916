/*
 * Sends fuel requests to the Api singleton with a source id from fuelSourceList, one for rewarded
 * videos and one for the timer. Each reply is turned into one of three events.
 */
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Fuel
{
	/// <summary>
	/// Server Refueling Behaviour
	/// </summary>
	public class ServerRefuelingBehaviour : BaseBehaviour
	{
		[SerializeField] private FuelSourceListBehaviour fuelSourceList;

		private Api server;
		
		public System.Action <sbyte, ushort> OnRefueled;
		public System.Action OnFullCapacity;
		public System.Action OnRefuelFailed;
		
		protected override void Awake()
		{
			server = Singleton <Api>.GetInstance ();
		
			base.Awake ();
		}
		
		protected override void CheckDependencies ()
		{
			base.CheckDependencies ();

			IsAssigned (server);
		}
		
		// ServerRefueling
		
		public void RefuelRewardedVideo (uint amount)
		{
			Refuel (amount, fuelSourceList.getRewardedVideo ());
		}
		
		public void RefuelTimer (uint amount)
		{
			Refuel (amount, fuelSourceList.getTimer ());
		}
		
		protected void Refuel (uint amount, uint source)
		{
			server.Fuel ((int) amount, source, Refueled);
		}
		
		protected void Refueled (Response response)
		{
			// CREATED carries the new fuel amount and free-after seconds. 422 is reported as full
			// capacity. Any other code counts as a failure, which the button callers retry.
			if (response.code == ResponseCode.CREATED)
			{
				RefuelResponseData json = JsonUtility.FromJson <RefuelResponseData> (response.body);

				if (null != OnRefueled)
				{
					OnRefueled (json.fuel.amount, json.free_fuel_after);
				}
			}
			else if (response.code == 422)
			{
				if (null != OnFullCapacity)
				{
					OnFullCapacity ();
				}
			}
			else
			{
				if (null != OnRefuelFailed)
				{
					OnRefuelFailed ();
				}
			}
		}
	}
}
