/*
 * Pairs a trophy type with its threshold time. Both values are read-only after construction, and
 * two trophies are equal only when type and time match.
 */
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class Trophy
{
	public TrophyType type {get; private set;}
	public TrackTime time {get; private set;}

	public Trophy(TrophyType type, TrackTime time)
	{
		this.type = type;
		this.time = time;
	}

	public static Trophy WithTimeInSeconds(TrophyType type, float seconds)
	{
		return new Trophy(type, new TrackTime(seconds));
	}

	public override bool Equals(object obj)
 	{
		if(obj == null)
		{
			return false;
		} 

		var trophy = obj as Trophy;

		if (trophy == null)
		{
			return false;
		}

		return this.type == trophy.type && this.time.Equals(trophy.time);
	}

	public override int GetHashCode()
 	{
		var hash = 7;

		// Combines both fields with multiplier 11, so trophies that are equal under Equals get the
		// same hash.
		hash = 11 * hash + this.type.GetHashCode();
		hash = 11 * hash + this.time.GetHashCode();

		return hash;
	}

	public override string ToString ()
	{
		// A gold trophy at 70 seconds prints as "[Trophy: type=Gold, time=01:10.000]".
		return string.Format ("[Trophy: type={0}, time={1}]", type, time);
	}
}
