using System;
using NordaVel;
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel
{
	/// <summary>
	/// this is a behaviour which holds a Timer implementation and is probabbly used in popups that should be triggered
	/// after N seconds (eg. no active sales popup in shop)
	/// 
	/// Behaviours are read only. They do not persist settings into a file so they are useless to Loader which is designed
	/// to store and read settings through a Sales module
	/// </summary>
	public class SalesCountdownBehaviour : BaseBehaviour
	{
		/// <summary>
		/// Sales module will be the main provider for initializing timer interval and providing a fresh time stamps
		/// this object is asssigned OnAwake
		/// </summary>
		private Sales sales;

		/// <summary>
		/// a counter that counts down from minutes to seconds
		/// this object is asssigned OnAwake
		/// </summary>
		private Countdown countdown;

		/// <summary>
		/// event triggered in FixedUpdate while countdown has not stopped yet
		/// </summary>
		public Action<string> OnChange;

		/// <summary>
		/// event triggered when counter has reached zero (Update)
		/// </summary>
		public Action OnDone;

		protected override void Awake()
		{
			sales = Sales.GetInstance();
			// Created here so that Run, called from OnEnable right after Awake, has a countdown to
			// start.
			countdown = new Countdown(0f);

			base.Awake();
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies();

			IsAssigned(sales);
		}

		void OnEnable()
		{
			Run();
		}

		void OnDisable()
		{
			countdown.Stop();
		}

		/// <summary>
		/// Unity method called once a frame to maintain game state
		/// </summary>
		void Update()
		{
			if (!countdown.IsRunning()) {
				return;
			}

			countdown.Apply(Time.deltaTime);

			// OnDone fires only on the frame the countdown stops. Stopped countdowns return early
			// above, so it is not repeated.
			if (!countdown.IsRunning() && OnDone != null) {
				OnDone();
			}
		}

		void FixedUpdate()
		{
			if (countdown.IsRunning() && OnChange != null) {
				OnChange(countdown.ToString());
			}
		}

		/// <summary>
		/// get total seconds remaining in a countdown
		/// </summary>
		/// <returns>number of seconds rounded down</returns>
		public uint GetTotalSeconds()
		{
			return countdown.GetTotalSeconds();
		}

		/// <summary>
		/// wrapper to initialize a countdown manually instead of reseting a timer which start automatically when OnEnable is triggered
		/// </summary>
		public void Run()
		{
			// Run may be called before Awake has created the countdown, and does nothing then.
			if (countdown == null) {
				return;
			}

			// Always restarts from the remaining time in Sales, so the display does not drift from
			// the sale's real end.
			countdown.Start(sales.GetRemainingTime());

			if (countdown.IsRunning() && OnChange != null) {
				OnChange(countdown.ToString());
			}
		}

		/// <summary>
		/// called by Unity when the app is paused or resumed, restarts the counter when the app resumes
		/// </summary>
		/// <param name="isPaused">true if app is paused, false if it is resumed</param>
		void OnApplicationPause(Boolean isPaused)
        {
            // On resume the countdown restarts from the clock, since Update and deltaTime did not
            // cover the time spent paused.
            if (isPaused) {
                return;
			}

			Run();
		}
	}
}
