/*
 * Reports the active scene's name as a screen view to analytics when the object starts.
 */
using Tracking;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroTrackerBehaviour : MonoBehaviour {

    public void Start() {
        Analytics analytics = GetComponent<AnalyticsInitializer>().analytics;
        analytics.LogScreen(SceneManager.GetActiveScene().name);
    }

}
