/*
 * Keeps four crowd-sound objects lined up with the car each frame. The objects are found by name
 * once at Start. The long right and left ones slide along z and the short top and bottom ones
 * along x, each keeping its other coordinates from the scene.
 */
using UnityEngine;

public class FansSoundController : MonoBehaviour {

    private GameObject fansSoundRight;
    private GameObject fansSoundLeft;
    private GameObject fansSoundTop;
    private GameObject fansSoundBottom;
    /// <summary>
    /// These are cached start positions. Only one axis of each is overwritten per frame, so the
    /// rest stay as placed in the scene.
    /// </summary>
    private Vector3 fansSoundRightPosition;
    private Vector3 fansSoundLeftPosition;
    private Vector3 fansSoundTopPosition;
    private Vector3 fansSoundBottomPosition;

    private float carPositionZ;
    private float carPositionX;

    void Start()
    {
        fansSoundRight = GameObject.Find("FansScrubLongRight");
        fansSoundLeft = GameObject.Find("FansScrubLongLeft");
        fansSoundTop = GameObject.Find("FansScrubShortTop");
        fansSoundBottom = GameObject.Find("FansScrubShortBottom");

        fansSoundRightPosition = fansSoundRight.transform.position;
        fansSoundLeftPosition = fansSoundLeft.transform.position;
        fansSoundTopPosition = fansSoundTop.transform.position;
        fansSoundBottomPosition = fansSoundBottom.transform.position;

    }

    // Update is called once per frame
    void Update()
    {
        // The car is looked up by tag twice each frame. If several objects carry the tag, the car
        // followed is whichever one the lookup returns.
        carPositionZ = GameObject.FindGameObjectWithTag("Car").transform.position.z;
        carPositionX = GameObject.FindGameObjectWithTag("Car").transform.position.x;

        fansSoundRightPosition.z = carPositionZ;
        fansSoundLeftPosition.z = carPositionZ;
        fansSoundTopPosition.x = carPositionX;
        fansSoundBottomPosition.x = carPositionX;

        // Vector3 is a value type, so the edited copies must be written back to each transform to
        // move the objects.
        fansSoundRight.transform.position = fansSoundRightPosition;
        fansSoundLeft.transform.position = fansSoundLeftPosition;
        fansSoundTop.transform.position = fansSoundTopPosition;
        fansSoundBottom.transform.position = fansSoundBottomPosition;
    }
}
