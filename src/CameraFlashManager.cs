/*
 * Finds every object tagged "CameraFlash" at start and hides it. It then runs a coroutine loop
 * that shows a random set of those flashes for flashTime seconds, hides them, and waits
 * flashTimeInterval seconds before the next set. startIndex and lastIndex bound every random pick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraFlashManager : MonoBehaviour
{

	// NordaVel Nations specifics
	private GameObject[] cameraFlashes;

	// flash params
	public float flashTime = 0.5f;
	public float flashTimeInterval = 1.0f;
	public int showFlashes = 3;

	// random index
	private int startIndex = 0;
	private int lastIndex = 0;


	// Use this for initialization
	void Start ()
	{
		cameraFlashes = GameObject.FindGameObjectsWithTag ("CameraFlash");
		foreach (GameObject cameraFlash in cameraFlashes) 
		{
			cameraFlash.SetActive (false);
		}

		// Random.Range(int, int) excludes its upper bound, so using Length here keeps picks within
		// 0..Length-1.
		lastIndex = cameraFlashes.Length;

		// Caps the set size at the number of flashes found; for example, 3 requested with 2 found
		// becomes 2.
		if (showFlashes > lastIndex) {
			showFlashes = lastIndex;
		}

		StartFlashCoroutine ();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void StartFlashCoroutine()
	{
		// With no tagged objects there is nothing to pick from, so the loop is never started.
		if (cameraFlashes.Length > 0) {
			StartCoroutine ("DoFlashes");
		}
	}

	public void StopFlashCoroutine()
	{
		// Stopping by name only ends a coroutine that was started with the same string, as in
		// StartFlashCoroutine.
		StopCoroutine ("DoFlashes");
	}

	public IEnumerator DoFlashes()
	{
		while (true) {

			ArrayList cameraFlashRandoms = PickRandomCameras (showFlashes);

			foreach (GameObject cameraFlashRandom in cameraFlashRandoms) {
				cameraFlashRandom.SetActive (true);
			}

			yield return new WaitForSeconds (flashTime);

			foreach (GameObject cameraFlashRandom in cameraFlashRandoms)
			{
				cameraFlashRandom.SetActive (false);
			}

			yield return new WaitForSeconds (flashTimeInterval);
		}
	}

	private GameObject PickRandomCamera()
	{
		int pick = Random.Range (startIndex, lastIndex);
		return cameraFlashes [pick];
	}

	private ArrayList PickRandomCameras(int count)
	{
		ArrayList cameraFlashesToShow = new ArrayList ();

		for (var i = 0; i < count; i++) {
			// Picks are drawn with replacement, so one flash can be chosen twice and fewer
			// distinct flashes may light up.
			cameraFlashesToShow.Add (cameraFlashes [Random.Range (startIndex, lastIndex)]);
		}

		return cameraFlashesToShow;
	}
}
