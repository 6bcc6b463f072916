/*
 * Stores a track's four trophy threshold times in seconds, bronze to platinum, and works out which
 * trophy a race time has earned and which is the next to aim for. The private indexer maps 0 to 3
 * onto the thresholds and gives 0 for any other index. Index 4 is used for "no trophy", and
 * createTrophy casts the index straight to TrophyType.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TrackTrophyTimes : IEnumerable<float> 
{
	public float bronze;
	public float silver;
	public float gold;
	public float platinum;

	public TrackTrophyTimes(float bronze = 0f, float silver = 0f, float gold = 0f, float platinum = 0f)
	{
		this.bronze 	= bronze;
		this.silver 	= silver;
		this.gold 		= gold;
		this.platinum 	= platinum;
	}

	private float this[byte index]
	{
		get 
		{
			switch (index)
			{
				case 0:
					return bronze;

				case 1:
					return silver;

				case 2:
					return gold;

				case 3:
					return platinum;

				default:
					return 0f;
			}
		}
	}

	/// <summary>
	/// Counts the thresholds the time meets, stopping at the first it misses. With 90/80/70/60 and
	/// 75 s: 90 and 80 pass, 70 fails, so index 2 (gold). An empty time returns index 0; meeting
	/// all four returns index 4.
	/// </summary>
	public Trophy nextTrophy(TrackTime raceTime)
	{
		byte i = 0;

		foreach (var trophyTime in this)
		{
			if (trophyTime < raceTime.seconds || raceTime.seconds <= 0)
			{
				break;
			}

			++i;
		}

		return createTrophy(i);
	}

	public Trophy currentTrophy(TrackTime raceTime)
	{
		byte i = 4;

		// Times that are empty or slower than bronze earn nothing and get index 4.
		if (raceTime.IsEmpty() || bronze < raceTime.seconds)
		{
			return createTrophy(i);
		}

		while (raceTime.seconds > this[i]) --i;

		return createTrophy(i);
	}

	public Trophy getTrophy(TrophyType type)
	{
		return createTrophy((byte)type);
	}

	private Trophy createTrophy(byte index)
	{
		return new Trophy((TrophyType)index, new TrackTime(this[index]));
	}

	public IEnumerator<float> GetEnumerator()
	{	
		yield return bronze;
		
		yield return silver;

		yield return gold;

		yield return platinum;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}
}
