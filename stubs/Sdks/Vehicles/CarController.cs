// Stand-in for the car-physics package: CarController, base of the input controllers, with the inputs they set.
using UnityEngine;

public class CarController : MonoBehaviour
{
    public float throttleInput;
    public float brakeInput;
    public float steerInput;
    public float handbrakeInput;
    public float clutchInput;
}
