/*
 * Holds the KERS, brake and throttle buttons of the tilt control prefab and exposes them through
 * the CarControls getters; there is no steering button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using NordaVel.Engine;

namespace Race
{
    public class TiltCarControls : MonoBehaviour, CarControls
    {
        public Button kersButton;
        public Button brakeButton;
        public Button throttleButton;

        public Button getKersButton()
        {
            return kersButton;
        }

        public Button getBrakeButton()
        {
            return brakeButton;
        }

        public Button getThrottleButton()
        {
            return throttleButton;
        }
       
	}
}
