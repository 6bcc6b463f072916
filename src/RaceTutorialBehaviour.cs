/*
 * Runs the in-race tutorial overlay. It mutes audio, stops ad waiting, freezes game time one
 * second after starting and relabels the next button on the last page. When the pages end it
 * restores the volume and time scale, tells the player's tutorial, resumes ad waiting and destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NordaVel.Engine;
using NordaVel.Adverts;
using UnityEngine.UI;

public class RaceTutorialBehaviour : MonoBehaviour
{
	public PagesBehaviour tutorialPages;

	private PlayerBehaviour player;
	private float initVolume;
	private AdManager adverts;
	private GameProgress progress;

	private void Start()
	{
		initVolume = AudioListener.volume;
		AudioListener.volume = 0f;

		adverts = Singleton<AdManager>.GetInstance();
		adverts.StopWaiting();
		player = adverts.player;

		if (player == null) {
			Debug.LogError ("Player not asigned");
		}

		tutorialPages.onPagesEnd += OnCompleted;
		tutorialPages.onLastPage += OnLastPage;

		StartCoroutine(PauseAfterDelay(1));

		if (Screen.width > 1280) {
			GetComponent<CanvasScaler> ().referenceResolution = new Vector2 (1024, 600);
		}
	}

	private void OnDestroy()
	{
		tutorialPages.onPagesEnd -= OnCompleted;
		tutorialPages.onLastPage -= OnLastPage;
	}

	private IEnumerator PauseAfterDelay(float delay)
	{
		// WaitForSeconds uses scaled time, so the pause comes one game second after Start.
		yield return new WaitForSeconds (delay);
		Time.timeScale = 0f;
	}

	private void OnLastPage()
	{
		tutorialPages.NextButton.GetComponentInChildren<Text>().text = "ok, race!";
	}

	public void OnCompleted()
	{
		// SetGameProgress must be called before the pages end, because progress is used here.
		progress.Log("raceTutorial");
		AudioListener.volume = initVolume;
		Time.timeScale = 1f;
		player.tutorial.FirstLapCompleted();
		Singleton<AdManager>.GetInstance().StartWaiting();
		Destroy (gameObject);
	}

	public void SetGameProgress(GameProgress progress)
	{
		this.progress = progress;
	}
}
