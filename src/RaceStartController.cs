/*
 * Runs the race start sequence: a countdown lights the start lights one by one, then after a
 * random pause switches them all off and fires onRaceStart. While the countdown runs, any car
 * movement beyond allowedStartDiff fires onFalseStart on every frame the car is displaced, so
 * listeners guard against repeats. After the start, it sums frame times until the car moves and
 * stores that sum as the start reaction in the actual stats. Start must run first, since it builds
 * the light chain and the countdown length that Update consumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceStartController : MonoBehaviour
{
    public float countDownTime;
    private DrawCountDown countDown;
    
    /**
     * Type of trigger called when race is about to start.
     */
    public delegate void StartAction();

    /**
     * Trigger on race start.
     */
    public static StartAction onRaceStart;

    /**
     * Type of trigger called on a false start.
     */
    public delegate void FalseStartAction();

    /**
     * Invoke when a car passes start line before countdown is officially over.
     */
    public static FalseStartAction onFalseStart;

    private bool isRaceStarted = false;
    private ArrayList startLights = new ArrayList();
    public float allowedStartDiff = 0.01f;
    private GameObject carCollider;
    private Vector3 startPosition;

    private GameObject actualStartLight;
    private float lightOffPeriod;
    private float startTime;
    public float lightOnPeriod = 0.1f;
    private float nextLightOn;

    private bool startReactionCaptured = false;

    void Start ()
    {
        countDown = this.GetComponent<DrawCountDown>();
        carCollider = GameObject.Find("Formula");
        startPosition = carCollider.transform.position;
        loadStartLights();
        lightOffPeriod = UnityEngine.Random.Range(0.5f, 1.5f);
        // Take five lights, a lightOnPeriod of 0.1 and a lightOffPeriod of 1.0. countDownTime is
        // 1.0 + 0.5 + 0.1 = 1.6 and nextLightOn is 1.5. The lights come on at 1.5, 1.4, 1.3, 1.2
        // and 1.1, and the start fires at 0.1, one off period after the last light.
        countDownTime = lightOffPeriod + startLights.Count * lightOnPeriod + lightOnPeriod;
        nextLightOn = countDownTime - lightOnPeriod;
    }

    void Update ()
    {
        // The race starts when the countdown reaches lightOnPeriod, not zero, which matches the
        // extra lightOnPeriod added in Start.
        if (countDownTime <= lightOnPeriod) {

            if (!isRaceStarted) {

                LightsOff ();

                if (null != onRaceStart) {
                    onRaceStart();
                }

                isRaceStarted = true;

            } else if (!startReactionCaptured) {

                // The go frame adds nothing, so the reaction is the deltaTime sum from the next
                // frame until movement is first seen.
                startTime += Time.deltaTime;
                if (this.IsCarMoving ()) {

                    startReactionCaptured = true;
                    GameSettings.settings.ActualStats.StartReaction = startTime;

                    Debug.Log (startTime);
                }
            }
		}
		else {
			// Nothing stops or resets the countdown here, so the event repeats on every frame the
			// car stays displaced.
			if (IsCarMoving ()) {
				if (null != onFalseStart) {
					onFalseStart ();
				}
			}
			LightOn ();
			countDown.DrawTime (countDownTime);
			countDownTime -= Time.deltaTime;			
		}
    }


    private void loadStartLights() {
        startLights.AddRange(GameObject.FindGameObjectsWithTag("StartLight"));
        // StartLightComparer fixes the lighting order. Each light links to the next, and the first
        // becomes the current light.
        startLights.Sort(new StartLightComparer());

        for (int i = 0; i < startLights.Count; i++) {
            GameObject light = startLights[i] as GameObject;
            int nextIndex = i + 1;

            if (i == 0) {
                actualStartLight = light;
            }

            if (nextIndex < startLights.Count) {
                light.GetComponent<StartLight>().NextStartLight = startLights[nextIndex] as GameObject;
            }
        }
    }

    private void LightOn() {
        // At most one light turns on per frame, so with long frames the later lights fall behind
        // their times. After the last light, nextLightOn drops to 0, below any countdown value
        // seen in this branch.
        if (countDownTime <= nextLightOn) {
            actualStartLight.GetComponent<StartLight>().LightOn();

            if(actualStartLight.GetComponent<StartLight>().NextStartLight != null){
                actualStartLight = actualStartLight.GetComponent<StartLight>().NextStartLight;
                nextLightOn -= lightOnPeriod;
            } else {
                nextLightOn = 0f;
            }
        }
    }

    private void LightsOff() {
        foreach (GameObject startLight in startLights) {
            startLight.GetComponent<StartLight>().LightOff();
        }
    }

    /// <summary>
    /// Only x and z are compared, so vertical movement never counts as moving.
    /// </summary>
    private bool IsCarMoving() {
        return Mathf.Abs (carCollider.transform.position.x - startPosition.x) > allowedStartDiff ||
            Mathf.Abs (carCollider.transform.position.z - startPosition.z) > allowedStartDiff;
    }
}
