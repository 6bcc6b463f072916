/*
 * Builds the in-race HUD at startup by instantiating prefab copies under this object: the pause
 * button, the penalty warning, the minimap, an optional multiplayer panel, the dashboard and the
 * on-screen controls for the chosen scheme. The dashboard widgets are wired to the car's
 * drivetrain and dashboard, and the KERS widget takes its button from whichever controls were
 * created. Control setup runs again when options are applied with a different scheme. Hiding and
 * showing toggle this whole object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using NordaVel;
using NordaVel.Engine;

namespace Race
{
    public class RaceInterfaceBehaviour: MonoBehaviour
    {
        public Drivetrain unityCar;
        public DashBoard unityCarDashboard;

        public DashboardBehaviour dashboard;
        public Button pauseButton;
        
        public TiltCarControls tiltControls;
        public TouchCarControls touchControls;
        
        /// <summary>
        /// These are the live instances of the control prefabs; SetupCarControls destroys any
        /// existing one before it creates the next.
        /// </summary>
        private TiltCarControls tiltControlsRuntime;
        private TouchCarControls touchControlsRuntime;
        /// <summary>
        /// Holds the scheme the live controls were built for, and is compared on options apply so
        /// that no rebuild happens when nothing changed.
        /// </summary>
        private ControlsScheme _currentControlScheme;

        public Image penaltyZoneWarning;
        public RaceStateMachineBehaviour raceStateMachine;
        public PenaltyZoneMessage penalty;
        public GameObject miniMap;
        public GameObject multiplayerInterface;

        public void Awake()
        {
            _currentControlScheme = GameSettings.settings.Options.controlsScheme;
            // Controls are created first because the dashboard's KERS widget below needs a button
            // from the returned control set.
            CarControls carControls = SetupCarControls(_currentControlScheme);

			//do the pause button
            Button pauseButton = Instantiate<Button>(this.pauseButton);
            // The local instance shadows the prefab field, so everything below configures the copy
            // and not the prefab; passing false keeps its layout relative to this parent.
            pauseButton.transform.SetParent(this.transform, false);
            pauseButton.gameObject.SetActive(true);

            Image penaltyZoneWarning = Instantiate<Image>(this.penaltyZoneWarning);
            penaltyZoneWarning.transform.SetParent(this.transform, false);
            // The penalty component toggles this instantiated warning, not the prefab.
            penalty.warningMessage = penaltyZoneWarning.gameObject;
            
          GameObject miniMapRuntime = Instantiate<GameObject>(this.miniMap);
          miniMapRuntime.transform.SetParent (this.transform, false);
          miniMapRuntime.SetActive (true);

            // After clearing, the instance has only the pause listener, which goes through the
            // state machine's Trigger and so can show an ad.
            pauseButton.onClick.RemoveAllListeners();
            pauseButton.onClick.AddListener(() =>
            {
                raceStateMachine.Trigger("PauseRace");
            });

            // The opponents panel is added only when the multiplayer state reports a loaded track.
            if (Singleton<MultiplayerGameState>.GetInstance().IsTrackLoaded())
            {
                GameObject multiplayerOpponents = Instantiate<GameObject>(multiplayerInterface);
                multiplayerOpponents.transform.SetParent(this.transform, false);
                multiplayerOpponents.SetActive(true);
            }

            DashboardBehaviour dashboardRuntime = Instantiate<DashboardBehaviour>(dashboard);

            dashboardRuntime.GetComponentInChildren<TachometerBehaviour>().car = this.unityCar;
            dashboardRuntime.GetComponentInChildren<GearBehaviour>().car = this.unityCar;
            dashboardRuntime.GetComponentInChildren<SpeedBehaviour>().dashboard = this.unityCarDashboard;
            dashboardRuntime.GetComponentInChildren<SpeedUnitBehaviour>().dashboard = this.unityCarDashboard;
            dashboardRuntime.GetComponentInChildren<KersBehaviour>().car = this.unityCar;
            dashboardRuntime.GetComponentInChildren<KersButtonInputBehaviour>().kersButton = carControls.getKersButton();

            dashboardRuntime.transform.SetParent(this.transform, false);
            dashboardRuntime.gameObject.SetActive(true);
            
            // The handler is subscribed here and removed in OnDestroy, so the settings object does
            // not keep calling a destroyed interface.
            GameSettings.settings.Options.OnOptionsApply += OnPauseMenuOptionsApply;
        }

        private void OnDestroy()
        {
            GameSettings.settings.Options.OnOptionsApply -= OnPauseMenuOptionsApply;
        }

        /// <summary>
        /// Deactivating this object also deactivates every HUD child instantiated under it.
        /// </summary>
        public void HideInterface()
        {
            this.gameObject.SetActive(false);
        }

        public void ShowInterface()
        {
            this.gameObject.SetActive(true);
        }

        private void OnPauseMenuOptionsApply()
        {
            // Only a changed scheme leads to a rebuild, so applying unrelated options leaves the
            // live controls in place.
            if (GameSettings.settings.Options.controlsScheme != _currentControlScheme)
            {
                _currentControlScheme = GameSettings.settings.Options.controlsScheme;
                SetupCarControls(_currentControlScheme);
            }
        }

        /// <summary>
        /// Tears down whatever controls exist, disables every CarController on the car, then builds
        /// the controls for the scheme and enables the controller that matches it. Any scheme other
        /// than tilt or touch throws.
        /// </summary>
        private CarControls SetupCarControls(ControlsScheme scheme)
        {
            if (touchControlsRuntime != null)
            {
                Debug.Log(touchControlsRuntime.gameObject.name);
                
                Destroy(touchControlsRuntime.gameObject);
                unityCar.GetComponent<UICarController>().enabled = false;
            }
            
            if (tiltControlsRuntime != null)
            {
                Debug.Log(tiltControlsRuntime.gameObject.name);
                
                Destroy(tiltControlsRuntime.gameObject);
                unityCar.GetComponent<FullUICarController>().enabled = false;
            }
            
            // Every CarController on the car is disabled here; the create method below then
            // re-enables just the component it wires.
            CarController[] drivingSchemes = unityCar.GetComponents<CarController>();
			
			foreach(CarController cs in drivingSchemes)
			     cs.enabled = false;
			     
            if (scheme == ControlsScheme.TiltControls)
            {
                return CreateTiltControls();
            }
            else if (scheme == ControlsScheme.Touch)
            {
                return CreateTouchControls();
            }
            else
            {
                throw new Exception("Unrecognized controls scheme");
            }
        }
        
        /// <summary>
        /// Tilt controls supply only the brake and throttle buttons. These go to UICarController,
        /// and then CarDynamics is set to the ui controller by name.
        /// </summary>
        protected CarControls CreateTiltControls()
        {
            tiltControlsRuntime = Instantiate<TiltCarControls>(tiltControls);
            tiltControlsRuntime.transform.SetParent(transform, false);
            tiltControlsRuntime.gameObject.SetActive(true);

            UICarController tiltController = unityCar.GetComponent<UICarController>();
            tiltController.brakeButton = tiltControlsRuntime.getBrakeButton();
            tiltController.throttleButton = tiltControlsRuntime.getThrottleButton();
            tiltController.enabled = true;
				
            unityCar.GetComponent<CarDynamics>().SetController(CarDynamics.Controller.ui.ToString());

            return tiltControlsRuntime;
        }

        /// <summary>
        /// Touch controls supply five buttons, including steering and KERS. All of them go to
        /// FullUICarController, and then CarDynamics is set to the fullUi controller by name.
        /// </summary>
        protected CarControls CreateTouchControls()
		{
		    touchControlsRuntime = Instantiate<TouchCarControls>(touchControls);
            touchControlsRuntime.transform.SetParent(this.transform, false);
            touchControlsRuntime.gameObject.SetActive(true);
            
	        FullUICarController carControls = unityCar.GetComponent<FullUICarController>();
            carControls.brakeButton = touchControlsRuntime.getBrakeButton();
            carControls.throttleButton = touchControlsRuntime.getThrottleButton();
            carControls.steerLeftButton = touchControlsRuntime.getSteerLeftButton();
            carControls.steerRightButton = touchControlsRuntime.getSteerRightButton();
            carControls.kersButton = touchControlsRuntime.getKersButton();
			carControls.enabled = true;
				
            unityCar.GetComponent<CarDynamics>().SetController(CarDynamics.Controller.fullUi.ToString());

            return touchControlsRuntime;
        }

    }

}
