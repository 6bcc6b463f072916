/*
 * Holds a race time in seconds, where zero or less counts as empty. Empty times sort after every
 * real time and print as a dashed placeholder; other times print as minutes, seconds and
 * milliseconds.
 */
using System;
using UnityEngine;

public class TrackTime : IComparable<TrackTime>
{
	public float seconds {get; private set;}

	public TrackTime(float seconds)
	{
		this.seconds = seconds;
	}

	public static TrackTime createEmpty()
	{
		return new TrackTime(0f);
	}

	public static TrackTime createFromTimeSpan(TimeSpan span)
	{
		return new TrackTime((float) span.TotalSeconds);
	}

	public static TrackTime createFromMilliseconds(long milliseconds)
	{
		return new TrackTime(milliseconds / 1000f);
	}

	public override string ToString()
	{
		return IsEmpty() ? EmptyFormat() : DefaultFormat();
	}

	public long ToMilliseconds()
	{
		// Convert.ToInt64 rounds to the nearest whole millisecond instead of truncating.
		return Convert.ToInt64(seconds * 1000);
	}

	/// <summary>
	/// Puts empty times last in ascending order: comparing empty 0 with 75.5 returns 1. Two empty
	/// or two real times compare by raw seconds.
	/// </summary>
	public int CompareTo(TrackTime obj)
	{
		if (IsEmpty() && !obj.IsEmpty())
		{
			return 1;
		}

		if (!IsEmpty() && obj.IsEmpty())
		{
			return -1;
		}

		return seconds.CompareTo(obj.seconds);
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}

		var to = obj as TrackTime;

		if (to == null)
		{
			return false;
		}

		// Exact float equality; GetHashCode uses the same seconds value, so equal times hash
		// alike.
		return seconds == to.seconds;
	}

	public override int GetHashCode()
	{
		return seconds.GetHashCode();
	}

	public bool IsEmpty()
	{
		return seconds <= 0;
	}

	protected string EmptyFormat()
	{
		return "--:--.---";
	}

	protected string DefaultFormat()
	{
		// For 125.5 seconds, minutes is 2 and secs is 5.5, giving "02:05.500".
		int minutes = Mathf.FloorToInt(seconds / 60f);
		float secs = seconds % 60;

		return string.Format("{0:00}:{1:00.000}", minutes, secs);
	}
}
