/*
 * Base for the time displays, giving them a helper that turns seconds into a TimeSpan.
 */
using UnityEngine;

public abstract class DrawTimeController : MonoBehaviour, IDrawTime
{
	void Start ()
	{
	}

	void Update ()
	{
	}

	protected System.TimeSpan ParseTime (float seconds)
	{
		return System.TimeSpan.FromSeconds (seconds);
	}
}
