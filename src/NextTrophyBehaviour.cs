using UnityEngine;
using Race;
using NordaVel;
using UnityEngine.UI;

/// <summary>
/// Represents a time for a single trophy
/// </summary>
public class NextTrophyBehaviour : MonoBehaviour 
{
    /// <summary>
    /// Sets the text for the trophy based in the personal best and the points to get to the trophy
    /// </summary>
    /// <param name="personalBest">Player's personal best</param>
    /// <param name="trophyTimes">Trophy times for the next track</param>
	public void SetTime( TrackTime personalBest, TrackTrophyTimes trophyTimes )
    {

        // The text shows the time of the trophy that comes after the personal best, not the gap to
        // it.
        Trophy next = trophyTimes.nextTrophy(personalBest);

        // The Text must sit on this same GameObject.
        this.gameObject.GetComponent<Text>().text = next.time.ToString();
	}
}
