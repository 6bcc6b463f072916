using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the car's gear: "R" below zero, "N" at zero, else the number.
/// </summary>
public class GearBehaviour : MonoBehaviour
{
	public Drivetrain car;

	Text text;

	void Awake()
	{
		text = GetComponent<Text>();
	}

	void Update()
	{
		text.text = car.gear < 0 ? "R" : car.gear == 0 ? "N" : car.gear.ToString();
	}
}
