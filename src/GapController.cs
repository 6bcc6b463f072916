/*
 * On the first entry of the "Formula" car while race time is running, stores the current race time
 * as this split's gap in the active stats. It then has DrawGapTime show the time and raises
 * OnTriggered.
 */
using System;
using UnityEngine;

/// <summary>
/// Split checkpoint; positions count from 1 in the order the car passes them.
/// </summary>
public class GapController : MonoBehaviour
{
	public int position = 1;
	public event Action OnTriggered;

	private DrawGapTime gapTime;
	private RaceTimeController raceTime;
	private bool isTriggered = false;

	void Start()
	{
		gapTime = FindObjectOfType<DrawGapTime>();
		// Needs an object named RaceTimeManager in the scene when Start runs.
		raceTime = GameObject.Find("RaceTimeManager").GetComponent<RaceTimeController>();
	}

	void OnTriggerEnter(Collider other)
	{
		if (isTriggered || !raceTime.IsTimeRunning() || other.transform.root.name != "Formula") {
			return;
		}

		isTriggered = true;
		float seconds = RaceTimeController.actualTime;
		GameSettings.settings.ActualStats.SetGapTime(position, seconds);
		gapTime.DrawTime(seconds, position);

		if (null != OnTriggered) {
			OnTriggered();
		}
	}
}
