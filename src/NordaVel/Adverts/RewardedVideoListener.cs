/*
 * Declares the callbacks for rewarded video ad events: load, load failure, close, reward payout
 * and interface refresh.
 */
using UnityEngine;

namespace NordaVel.Adverts
{
	public interface RewardedVideoListener
	{
		void AdLoaded();
		void AdClosed();
		void AdRewarded( string reward, double amount );
		void AdFailedToLoad();
		void RefreshInterface();
	}
}
