/*
 * Declares the race-side contracts: the player's identity, currency, cups, unlocked tracks and
 * advert setting; matching a race time to beaten trophies; and resolving rewards from a time, a
 * trophy set or a trophy type. It also names the menu screens and exposes the car control buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Race
{
	public enum eMenuScreen
	{
		PauseMenuScreen,
		RaceStatsScreen
	}

	public interface BeatenTrophies
	{
		List<Trophy> asList();
		bool isEmpty();
	}

	public interface CarControls
	{
		Button getKersButton();
		Button getBrakeButton();
		Button getThrottleButton();
	}

	public interface Player
	{
		string getId();
		void award( Reward reward );
		/// <summary>
		/// The amount is unsigned, so a negative currency change can't be passed to either call.
		/// </summary>
		void addCurrency( uint amount );
		void pay( uint price );
		void addUnlockedTrack( int trackId );
		uint getCurrency();
		uint getCups();
		int[] getUnlockedTracks();
		bool isOffline();
		Formula.Tutorial getTutorial();
		bool getShowAdverts();
		void disableAdverts();
	}

	public interface RewardFactory
	{
		/// <summary>
		/// Turns a whole set of beaten trophies into a single reward.
		/// </summary>
		Reward rewardForTrophies( BeatenTrophies trophies );
	}

	public interface RewardResolver
	{
		Reward resolveReward( TrackTime raceTime );
	}

	public interface RewardValues
	{
		/// <summary>
		/// Looks up the reward for one trophy type.
		/// </summary>
		Reward findReward( TrophyType trophy );
	}

	public interface TrophyMatcher
	{
		BeatenTrophies matchByTime( TrackTime raceTime );
	}
}
