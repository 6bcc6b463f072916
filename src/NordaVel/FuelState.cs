/*
 * Holds the player's fuel: amount, capacity, an initialized flag and the free-canister timer. It
 * is shared as one instance, which GetInstance finds among loaded FuelState assets or
 * CreateFromServer builds at runtime. The amount and timer setters raise events that the fuel
 * widgets subscribe to.
 */
using System;
using System.Linq;
using UnityEngine;

namespace NordaVel
{
	/// <summary>
	/// Fuel State
	/// </summary>
	[CreateAssetMenu]	
	public class FuelState : ScriptableObject
	{
		protected static FuelState instance = null;

		[SerializeField] private bool initialized;
		[SerializeField] private byte amount;
		[SerializeField] private byte capacity = 10;
		[SerializeField] private ushort freeAfter;
		[SerializeField] private float applicationTime;
		
		public System.Action <byte> OnAmountChange;
		public System.Action OnTimerChange;
		
		protected FuelState ()
		{
			// enforce singleton pattern
		}
		
		public static FuelState GetInstance ()
		{
			if (null == instance)
			{
				instance = Resources.FindObjectsOfTypeAll <FuelState> ().FirstOrDefault ();
			}
			
			return instance;
		}

		public static void CreateFromServer (bool initialized, byte amount, byte capacity, ushort freeAfter, float applicationTime)
		{
			instance = ScriptableObject.CreateInstance <FuelState> ();
			// DontSave keeps the runtime instance from being saved with scenes. Components cache
			// GetInstance in Awake, so those awakened earlier keep the instance they got then.
			instance.hideFlags = HideFlags.DontSave;

			instance.SetInitialized (initialized);
			instance.SetAmount (amount);
			instance.SetCapacity (capacity);
			instance.SetFreeAfter (freeAfter, applicationTime);
		}

		// FuelState

		public bool IsInitialized ()
		{
			return initialized;
		}

		public void SetInitialized (bool initialized)
		{
			this.initialized = initialized;
		}

		public byte GetAmount ()
		{
			return amount;
		}
		
		public void SetAmount (byte amount)
		{
			this.amount = amount;

			if (null != OnAmountChange)
			{
				OnAmountChange (this.amount);
			}
		}

		public void AddAmount (byte amount)
		{
			this.amount += amount;
			
			if (null != OnAmountChange)
			{
				OnAmountChange (this.amount);
			}
		}

		public byte GetCapacity ()
		{
			return capacity;
		}
		
		public void SetCapacity (byte capacity)
		{
			this.capacity = capacity;
		}

		public bool HasFreeCapacity (byte amount)
		{
			// The byte operands are widened to int, so the sum cannot wrap. For example, amount 8
			// plus 3 gives 11, which is above a capacity of 10, so this returns false.
			return (this.amount + amount) <= capacity;
		}

		public void SetFreeAfter (ushort freeAfter, float applicationTime)
		{
			this.freeAfter = freeAfter;
			this.applicationTime = applicationTime;

			if (null != OnTimerChange)
			{
				OnTimerChange ();
			}
		}

		public float GetRemainingCanisterTime ()
		{
			// freeAfter counts seconds from applicationTime. For example, freeAfter 600 set at 100
			// s and read at 400 s leaves 300 s, and the result turns negative once that time has
			// passed.
			float inCurrentSession = Time.realtimeSinceStartup - applicationTime;
			
			return freeAfter - inCurrentSession;
		}
		
		public bool IsFreeFuelReady ()
		{
			return GetRemainingCanisterTime () <= 0.0f;
		}
	}
}
