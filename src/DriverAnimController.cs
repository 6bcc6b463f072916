using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DriverAnimController : MonoBehaviour
{
	public SteeringWheel steeringWheel;					
	private Animator animator;							// Reference to the animator component.
	public string driverSteeringParameter;				// Parameter control the steering in the animator.
	public float steerInput;							
	
	void Start ()
	{
		//get the animator component
		animator = GetComponent<Animator>();
	}

	void Update ()
	{
		// Without a wheel, steerInput keeps its last or Inspector-set value, which is still sent
		// to the animator every frame.
		if(steeringWheel)
			{
				steerInput = steeringWheel.wheelSteer;
			}
		//Update the driver's steering 
		animator.SetFloat (driverSteeringParameter, steerInput);
	}
}
