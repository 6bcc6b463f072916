/*
 * Invokes callback about every interval seconds of real time, so it keeps running while
 * Time.timeScale is 0. An interval of zero or less stops it.
 */
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.Events;

namespace NordaVel
{
	public class UnscaledIntervalBehaviour : BaseBehaviour
	{
		[SerializeField]
		protected float interval;

		[SerializeField]
		protected UnityEvent callback;

		private float timePassed;

		protected override void CheckDependencies ()
		{
			base.CheckDependencies();
			IsAssigned(callback);
		}

		protected void Update ()
		{
			if (interval <= 0)
			{
				return;
			}

			timePassed += Time.unscaledDeltaTime;

			if (interval < timePassed)
			{
				callback.Invoke();
				// Resetting to zero drops the overshoot, so each period runs a little past
				// interval.
				timePassed = 0;
			}
		}
	}
}
