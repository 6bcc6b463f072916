/*
 * Holds the five on-screen buttons of the touch control prefab, adding left and right steering to
 * KERS, brake and throttle, and exposes each through a getter so the race HUD can wire it up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using NordaVel.Engine;

namespace Race
{
    public class TouchCarControls : MonoBehaviour, CarControls
    {
        public Button kersButton;
        public Button brakeButton;
        public Button throttleButton;
		public Button steerLeftButton;
        public Button steerRightButton;

        public Button getKersButton(){ return kersButton; }

        public Button getBrakeButton() { return brakeButton; }

        public Button getThrottleButton() { return throttleButton; }

        public Button getSteerLeftButton() { return steerLeftButton; }

        public Button getSteerRightButton() { return steerRightButton; }

    }
}
