// Stand-in for the car-physics package: SoundController (car sounds on/off via enabled) and SteeringWheel (wheel angle).
using UnityEngine;

public class SoundController : MonoBehaviour
{
}

public class SteeringWheel : MonoBehaviour
{
    public float wheelSteer;
}
