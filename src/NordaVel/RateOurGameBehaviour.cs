/*
 * Decides once at start whether to open the rate-the-game popup, and keeps two player preferences:
 * when the popup was last opened and whether the player rated. The popup opens only if the player
 * has not rated, is past the new-player limit, has a qualifying win, and at least timeLimit
 * seconds have passed since the last opening. The popup's opened and rated events drive the two
 * preference writes.
 */
using System;
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel
{
	public class RateOurGameBehaviour : BaseBehaviour
	{
		[SerializeField]
		private RateOurGamePopupBehaviour popup;
		[SerializeField]
		private uint newPlayerLimit;
		[SerializeField]
		private byte multiplayerWinsLimit;
		[SerializeField]
		private uint timeLimit;

		private PreferenceStorage prefs;
		private PlayerState player;
		private Session session;

		private string lastOpenedKey = "RateOurGameLast";
		private string ratedKey = "RateOurGameDone";

		protected override void Awake()
		{
			prefs = new PlayerPreferences();
			player = PlayerState.GetInstance();
			session = Session.GetInstance();
			base.Awake();
		}

		protected override void CheckDependencies()
		{
			base.CheckDependencies();
			IsAssigned(popup);
			IsAssigned(prefs);
			IsAssigned(player);
			IsAssigned(session);
		}

		protected void Start()
		{
			if (IsReadyForPopup()) {
				popup.Open ();
			}
		}

		protected void OnEnable()
		{
			popup.OnOpened += Opened;
			popup.OnRated += Rated;
		}

		protected void OnDisable()
		{
			popup.OnOpened -= Opened;
			popup.OnRated -= Rated;
		}

		protected void Opened()
		{
			prefs.SetString (lastOpenedKey, GetNow ().ToString());
			prefs.Save ();
		}

		protected void Rated()
		{
			prefs.SetBool (ratedKey, true);
			prefs.Save ();
		}

		public bool IsReadyForPopup()
		{
			// Example: not rated, past the new-player limit and with enough wins, but the last
			// opening was 36000 seconds ago and timeLimit is 86400, so the result is false.
			return !IsRated() && !IsNewPlayer() && IsAfterWin() && IsTimePassed();
		}

		protected bool IsRated()
		{
			return prefs.GetBool (ratedKey, false);
		}

		protected bool IsNewPlayer()
		{
			return player.GetRegisteredTime(Time.realtimeSinceStartup) < newPlayerLimit;
		}

		protected bool IsAfterWin()
		{
			return IsAfterMultiplayerWin () || IsAfterSingleplayerWin ();
		}

		protected bool IsAfterMultiplayerWin()
		{
			return multiplayerWinsLimit <= session.GetMultiplayerWins();
		}

		protected bool IsAfterSingleplayerWin()
		{
			return session.GetSingleplayerWin ();
		}

		protected bool IsTimePassed()
		{
			return timeLimit <= (GetNow () - GetLastOpen ()).TotalSeconds;
		}

		protected DateTime GetNow()
		{
			return DateTime.Now.ToUniversalTime ();
		}

		protected DateTime GetLastOpen()
		{
			// With no stored value the 1970 default makes the elapsed time very large, so the time
			// check passes on the first run.
			return DateTime.Parse (prefs.GetString (lastOpenedKey, "1970-01-01 00:00:00"));
		}
	}
}
