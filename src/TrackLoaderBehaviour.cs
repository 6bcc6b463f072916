/*
 * Loads a track scene and its ghost recordings side by side and reports one combined progress
 * value. LoadingCoroutine starts the async scene load with activation held back and runs two
 * coroutines. One copies the scene progress. The other requests from the server only the ghosts
 * that are enabled and whose stored time differs from the record, saves what returns, and then
 * allows scene activation. The main loop reports progress every frame until both parts are done.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using NordaVel;
using NordaVel.Engine;

[RequireComponent(typeof (GhostDecoderBehaviour))]
public class TrackLoaderBehaviour : MonoBehaviour
{
	private Api server;
	private AsyncOperation sceneLoading;
	private bool ghostLoadingIsDone;
	private float sceneProgress;
	private float ghostsProgress;
	
	private float progress;
	private GhostDecoderBehaviour decoder;

    [Range(0f, 1f)]
	[SerializeField]
	private float percentsForScene;
	/// <summary>
	/// Set in Awake as the remainder of percentsForScene, so the two weights sum to 1: 0.7 for the
	/// scene leaves 0.3 for ghosts.
	/// </summary>
	private float percentsForGhosts;

	public Action<float> onLoadingProgress;

	private void Awake()
	{
		percentsForGhosts = 1 - percentsForScene;
	}

	private void Start()
	{
		server = Singleton<Api>.GetInstance();
		decoder = GetComponent<GhostDecoderBehaviour> ();
	}

	public IEnumerator LoadingCoroutine(TrackData track, GhostSetting ghosts)
	{
		progress = 0;
		sceneLoading = SceneManager.LoadSceneAsync (track.scene);
		// While activation is held, Unity stops the load's progress at 0.9 and isDone stays false,
		// so the scene cannot switch in before the ghosts are saved.
		sceneLoading.allowSceneActivation = false;

		StartCoroutine (SceneCoroutine (track.scene));
		StartCoroutine (GhostCoroutine (track, ghosts));

		do {

			// Weighted sum: scene at 0.9, ghosts at 0 and percentsForScene 0.7 give 0.63; once the
			// ghosts finish, it becomes 0.63 + 0.3 = 0.93.
			progress = sceneProgress * percentsForScene + ghostsProgress * percentsForGhosts;

			if (onLoadingProgress != null) {
				onLoadingProgress(progress);
			}
			yield return null;

		} while(!sceneLoading.isDone || !ghostLoadingIsDone);
	}

	protected IEnumerator SceneCoroutine(string scene)
	{
		do{

			sceneProgress = sceneLoading.progress;
			yield return null;

		}while(!sceneLoading.isDone);
	}

	protected IEnumerator GhostCoroutine(TrackData track, GhostSetting ghosts)
	{
		ghostsProgress = 0;
		ghostLoadingIsDone = false;

		// A ghost type is requested only when it is enabled and the stored copy is out of date.
		bool personal = ghosts.PersonalBest() && !IsGhostUpToDate(track.scene, ShadowType.PlayerBest);
		bool world = ghosts.WorldRecord() && !IsGhostUpToDate(track.scene, ShadowType.WorldBest);
		bool national = ghosts.NationalRecord() && !IsGhostUpToDate(track.scene, ShadowType.NationalBest);

		server.Ghosts((uint)track.id, (v) => OnGhostsComplete(v, track.scene), personal,world, national);

		do
		{
			yield return null;
		} while(!ghostLoadingIsDone);
		// Releases the activation hold, letting the scene load complete.
		sceneLoading.allowSceneActivation = true;
	}

	protected bool IsGhostUpToDate(string scene, ShadowType type)
	{
		Statistic trackStats = GameSettings.settings.getTrackStatistic(scene);
		CarDataCollection data = GameSettings.settings.getTrackGhost(scene, type);

        TrackTime remoteTime = trackStats.GetRecordTime(type);
        TrackTime localTime = data.GetRaceTime();

        // Any difference between remote and stored time, higher or lower, counts as out of date.
        return (remoteTime.ToMilliseconds() == localTime.ToMilliseconds());
	}

	protected void OnGhostsComplete(Response response, string scene)
	{
		// A non-OK response still marks ghost loading done, so loading carries on without new
		// ghosts.
		if(response.code == ResponseCode.OK){
			
			GhostsResponseData responseData = JsonUtility.FromJson<GhostsResponseData> (response.body);
			
			SaveGhost (scene, responseData.personal, ShadowType.PlayerBest);
			SaveGhost (scene, responseData.world, ShadowType.WorldBest);
			SaveGhost (scene, responseData.national, ShadowType.NationalBest);
		}
		
		ghostsProgress = 1;
		ghostLoadingIsDone = true;
	}
	
	protected void SaveGhost(string trackScene, string ghost, ShadowType type)
	{
		// An empty or null string means no ghost of this type was returned; the stored one is left
		// as it is.
		if(string.IsNullOrEmpty(ghost)){
			
			return;
		}
		CarDataCollection trackGhost = decoder.Decode(ghost);
		// The decoded collection is tagged with the scene and translated shadow type before it is
		// saved.
		trackGhost.SetCollectionId(trackScene, ShadowTypeTranslation.Translate(type));
		
		GameSettings.settings.save (trackGhost);
	}
}
