/*
 * Fires the static onFinished once per line instance, when an object rooted at "Formula" enters
 * the trigger after RaceStartController has raised onRaceStart. Listening for the start is tied to
 * OnEnable and OnDisable.
 */
using UnityEngine;

public class FinishLineController : MonoBehaviour
{
	public delegate void FinishAction();

	public static FinishAction onFinished;

	private bool isRaceStarted = false;
	private bool isFinished = false;

	void OnEnable()
	{
		RaceStartController.onRaceStart += RaceStarted;
	}

	void OnDisable()
	{
		RaceStartController.onRaceStart -= RaceStarted;
	}

	void RaceStarted()
	{
		isRaceStarted = true;
	}

	void OnTriggerEnter(Collider other)
	{
		// The player's car is the one named "Formula", as RaceStartController finds it.
		if (!isRaceStarted || isFinished || other.transform.root.name != "Formula") {
			return;
		}

		isFinished = true;
		if (null != onFinished) {
			onFinished();
		}
	}
}
