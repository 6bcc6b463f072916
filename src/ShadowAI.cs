/*
 * Replays a recorded run on a ghost car. Once Data is assigned, Start places the car at the
 * recorded start. Each frame while race time runs, it blends from its last shown pose toward the
 * next recorded sample. It removes itself when the samples run out or the race finishes.
 */
using UnityEngine;

public class ShadowAI : MonoBehaviour {

	private CarDataCollection data;
	RaceTimeController raceTime;
	CarData lastData;

	void Start () {
		raceTime = GameObject.Find("RaceTimeManager").GetComponent<RaceTimeController>();
		// Data must be assigned before Start runs.
		transform.position = data.StartPosition.GetPosition();
		transform.rotation = data.StartPosition.GetRotation();
		lastData = data.StartPosition;
	}

	void Update () {
		if (!data.NextDataExists ()) {
			DestroyShadow ();
		}

		if (raceTime.IsTimeRunning ()) {
			CarData c = data.GetActualData ();

			// Skips samples already passed, stopping at the first whose time is not before the
			// race clock, or at the last sample.
			while (RaceTimeController.actualTime > c.raceTime && data.NextDataExists ()) {
				c = data.GetNextData ();
			}

			// Fraction of the way from the last shown pose to c; e.g. last at 1.0, c at 1.5, clock
			// at 1.2 gives t = 0.4.
			float t = (RaceTimeController.actualTime - lastData.raceTime) / (c.raceTime - lastData.raceTime);
				
			Vector3 p = Vector3.Lerp (lastData.GetPosition (), c.GetPosition (), t);
			Quaternion r = Quaternion.Lerp (lastData.GetRotation (), c.GetRotation (), t);

			transform.position = p;
			transform.rotation = r;

			// Keeps the shown pose and time so the next frame blends from here, not from an
			// earlier recorded sample.
			lastData.SetPosition (p);
			lastData.SetRotation (r);
			lastData.raceTime = RaceTimeController.actualTime;

		}
	}

	public CarDataCollection Data {
		get {
			return this.data;
		}
		set {
			data = value;
		}
	}

	void FixedUpdate() {
	}

	void DestroyShadow() {
		Destroy (gameObject);
	}

	void OnEnable(){
		FinishLineController.onFinished += DestroyShadow;
	}

	void OnDisable(){
		FinishLineController.onFinished -= DestroyShadow;
	}

}
