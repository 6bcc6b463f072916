/*
 * Brakes a car to a halt when the race finishes. If stopAtEndRace is set when enabled, the finish
 * event makes it take over the car as its AI script. After that, its getters report full brake,
 * and every other input stays at its default zero or false.
 */
using UnityEngine;

public class StopAI : MonoBehaviour, ICarAI {

	private float throttleInput;
	private float brakeInput;
	private float steerInput;
	private float handBrakeInput;
	private float clutchInput;
	private bool engineStarted;
	private int targetGear;

	private CarDynamics carDynamics;
	private AICarController aiCarController;
	private Drivetrain drivetrain;

	public bool stopAtEndRace;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable(){
		// Checked only on enable, so changing stopAtEndRace later has no effect until the
		// component is enabled again.
		if (stopAtEndRace) {
			FinishLineController.onFinished += DoStop;
		}

	}

	void OnDisable(){
		FinishLineController.onFinished -= DoStop;
	}

	private void TakeControl(){
		carDynamics = GetComponent("CarDynamics") as CarDynamics;
		aiCarController = GetComponent("AICarController") as AICarController;
		drivetrain = GetComponent("Drivetrain") as Drivetrain;
		
		// Set before the controller switch, so the first AI-driven frame already runs with auto
		// reverse off.
		drivetrain.autoReverse = false;
		
		// Registers this object as the input source the controller reads, then switches the car to
		// the "ai" controller.
		aiCarController.SetAiScript(this);
		carDynamics.SetController("ai");
	}

	public void DoStop(){
		TakeControl ();
		// Only the brake is set. Throttle, steer, handbrake and clutch stay 0, engineStarted stays
		// false and targetGear stays 0.
		brakeInput = 1;
	
	}
	
	public float GetThrottleInput(){
		return throttleInput;
	}
	
	public float GetBrakeInput(){
		return brakeInput;
	}
	
	public float GetSteerInput(){
		return steerInput;
	}
	
	public float GetHandbrakeInput(){
		return handBrakeInput;
	}
	
	public float GetClutchInput(){
		return clutchInput;
	}
	
	public bool IsEngineStarted(){
		return engineStarted;
	}
	
	public int GetTargetGear(){
		return targetGear;
	}
}
