// Stand-in for the car-physics package: Drivetrain (engine figures and the state the host or tests set; no physics).
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
    public float maxPower;
    public float maxTorque;
    public bool autoReverse = true;
    public float rpm;
    public int gear;
    public float speedKmh;
}
