using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Penalty zone message.
/// He is the one who controls the warning message that warn you that you are in a danger zone.
/// </summary>
public class PenaltyZoneMessage : MonoBehaviour 
{
    private bool routineEnds;

    public GameObject warningMessage;

    public float messageDuration = 5.0f;

    // Use this for initialization
    void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        // This stops the named coroutine one frame after it finished; the flag is never set in the
        // code shown.
        if (routineEnds)
        {
            StopCoroutine("DrawMessage");
            routineEnds = false;
        }
	}

	/// <summary>
	/// It subscribes to the event.
	/// </summary>
	void OnEnable() 
    {
        // The subscription is removed in OnDisable so a disabled message does not receive events.
        PenaltyZoneController.onPenaltyZoneTriggered += ShowMessage;
	}

	/// <summary>
	/// It unsubscribes from the event
	/// </summary>
	void OnDisable() 
    {
        PenaltyZoneController.onPenaltyZoneTriggered -= ShowMessage;
	}

    /// <summary>
    /// It shows the message.
    /// </summary>
    void ShowMessage()
    {
        // Each trigger starts a new coroutine; an earlier one still running is stopped so it
        // cannot hide the message before the new five seconds are up.
        this.StopCoroutine("DrawMessage");
        this.StartCoroutine("DrawMessage");
    }

    /// <summary>
    /// It shows the message.
    /// </summary>
    /// <returns>It returns a IEnumerator.</returns>
    IEnumerator DrawMessage()
    {
        warningMessage.SetActive(true);

        yield return new WaitForSeconds(messageDuration);

        warningMessage.SetActive(false);

        yield return null;
    }
}
