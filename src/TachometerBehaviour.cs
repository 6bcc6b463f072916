/*
 * Gives read access to the rpm of the assigned Drivetrain through getRpm.
 */
using UnityEngine;

public class TachometerBehaviour : MonoBehaviour
{
	public Drivetrain car;

	public float getRpm()
	{
		return car.rpm;
	}
}
