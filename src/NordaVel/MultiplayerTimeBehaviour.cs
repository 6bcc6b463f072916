/*
 * Shows the multiplayer state's remaining time as minutes and two-digit seconds whenever it
 * changes.
 */
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel
{
	public class MultiplayerTimeBehaviour : BaseBehaviour
	{
		[SerializeField]
		protected Text display;

		private MultiplayerGameState state;
		private int minutes;
		private int seconds;
		private string format = "{0}:{1:00}";
		
		protected override void Awake ()
		{
			state = Singleton<MultiplayerGameState>.GetInstance();

			base.Awake();
		}

		protected override void CheckDependencies ()
		{
			base.CheckDependencies();
			IsAssigned(display);
			IsAssigned(state);
		}

		protected void OnEnable ()
		{
			state.OnRemainingTimeChange += TimeChange;
		}

		protected void OnDisable ()
		{
			state.OnRemainingTimeChange -= TimeChange;
		}

		protected void TimeChange (uint totalSeconds)
		{
			// Integer division already drops the fraction. Example: 125 gives "2:05", and minutes
			// are not capped, so 3725 gives "62:05".
			minutes = Mathf.FloorToInt(totalSeconds / 60);
			seconds = (int) (totalSeconds % 60);

			display.text = string.Format(format, minutes, seconds);
		}
	}
}
