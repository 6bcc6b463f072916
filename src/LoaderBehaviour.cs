/*
 * Drives scene and track loading behind a full-screen loading screen, optionally after an
 * interstitial ad. Named scenes load asynchronously through LoadingCoroutine, and tracks load
 * through the sibling TrackLoaderBehaviour's coroutine. Both report progress to the
 * LoadingScreenBehaviour via SetProgress. Ad variants defer the load to the ad's callback. Reloads
 * do a synchronous load of the active scene without showing the loading screen.
 */
using System;
using System.Collections;
using UnityEngine;
using NordaVel;
using NordaVel.Adverts;
using NordaVel.Engine;
using UnityEngine.SceneManagement;

/**
 * Manage scene loading between main menu, tracks and multiplayer.
 * loadingScreen - fullscreen loader
**/
public class LoaderBehaviour : MonoBehaviour
{
    public GameObject loadingScreen;
    private LoadingScreenBehaviour screen;

    private AdManager manager;

    TrackLoaderBehaviour trackLoader;

    private void Awake()
    {
        // Time.timeScale survives scene loads, so it is reset to normal speed whenever this loader
        // wakes.
        Time.timeScale = 1;
        trackLoader = GetComponent<TrackLoaderBehaviour>();
    }

    private void Start()
    {
        manager = Singleton<AdManager>.GetInstance();

        loadingScreen.SetActive(false);
        screen = loadingScreen.GetComponent<LoadingScreenBehaviour>();
    }

    private void OnEnable()
    {
        // trackLoader is set in Awake, which runs before OnEnable, so the subscription has a
        // target.
        trackLoader.onLoadingProgress += SetProgress;
    }

    private void OnDisable()
    {
        trackLoader.onLoadingProgress -= SetProgress;
    }

    public void LoadLevel(string scene)
    {
        LoadScene(scene);
    }

    // scene loading variants
    public void LoadLevelAfterAd(string scene)
    {
        Action adCallback = () =>
        {
            LoadScene(scene);
        };

        manager.GetInterstitialAd(adCallback).Show();
    }

    public void LoadTrackAfterAd(TrackData track, GhostSetting ghosts)
    {
        Action adCallback = () =>
        {
            LoadTrack(track, ghosts);
        };

        manager.GetInterstitialAd(adCallback).Show();
    }

    public void LoadMultiplayerTrack(TrackData track)
    {
        // Marks the multiplayer track as loaded before loading it with ghosts off. The lobby
        // checks this flag to make its start button reload instead of load.
        Singleton<MultiplayerGameState>.GetInstance().SetTrackLoaded(true);
        LoadTrack(track, new GhostSetting(GhostSetting.off));
    }

    public void ReloadAfterAd()
    {
        Action adCallback = () =>
        {
            ReloadScene();
        };

        manager.GetInterstitialAd(adCallback).Show();
    }

    protected void LoadScene(string scene)
    {
        loadingScreen.SetActive(true);
        StartCoroutine(LoadingCoroutine(scene));
    }

    protected void LoadTrack(TrackData track, GhostSetting ghosts)
    {
        loadingScreen.SetActive(true);
        StartCoroutine(trackLoader.LoadingCoroutine(track, ghosts));
    }

    // reload methods
    public void Reload()
    {
        ReloadScene();
    }

    protected void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Quit()
    {
        Application.Quit();
    }

    // loading coroutine
    protected IEnumerator LoadingCoroutine(string scene)
    {
        AsyncOperation loading = SceneManager.LoadSceneAsync(scene);  
        // The loop stops as soon as isDone is true, so the last progress shown comes from the
        // frame before completion.
        while (!loading.isDone)
        {
            SetProgress(loading.progress);
            yield return null;
        }
    }

    // loading progress
    protected void SetProgress(float loadingProgress)
    {
        screen.SetProgress(loadingProgress);
    }
}
