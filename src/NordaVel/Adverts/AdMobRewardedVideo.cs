using GoogleMobileAds.Api;
using UnityEngine;
using System;

namespace NordaVel.Adverts
{
  /// <summary>
  /// Provider for playing rewarded videos from AdMob's rewarded video service.
  /// </summary>
  public class AdMobRewardedVideo : RewardedVideo
  {
    /// <summary>
    /// Credit for the user for watching.
    /// </summary>
    private Reward adReward;

    /// <summary>
    /// Rewarded video instance from AdMob.
    /// </summary>
    private RewardBasedVideoAd video;

    /// <summary>
    /// Flag for whether advert has been requested.
    /// </summary>
    private bool adRequested;

    /// <summary>
    /// Flag for whether advert has been loaded.
    /// </summary>
    private bool adLoaded;

    /// <summary>
    /// Flag for whether advert has been closed.
    /// </summary>
    private bool adClosed;

    /// <summary>
    /// A set of test devices to return a test ad instead of a full ad.
    /// </summary>
    [SerializeField]
    private string[] testDevices = new string[]{
      "TEST_DEVICE_ID_1",
      "TEST_DEVICE_ID_2",
      "TEST_DEVICE_ID_3",
      "TEST_DEVICE_ID_4"
    };

    /// <summary>
    /// The identifier for loading the correct ad.
    /// </summary>
    [SerializeField]
    private string id = "YOUR_ADMOB_REWARDED_VIDEO_UNIT_ID";

    /// <summary>
    /// Requests the start of a video play.
    /// </summary>
    public override void LoadAd ()
    {
      // RewardBasedVideoAd.Instance is one shared object, so handlers are attached only on the
      // first load. Attaching them on every call would forward each event several times.
      if (video == null) {
        // Create a video.
        video = RewardBasedVideoAd.Instance;
        
        // Register for video events.
        video.OnAdLoaded +=
          HandleAdLoaded;
        video.OnAdStarted +=
          HandleAdStarted;
        video.OnAdRewarded +=
          HandleAdRewarded;
        video.OnAdClosed +=
          HandleAdClosed;
        video.OnAdFailedToLoad +=
          HandleAdFailedLoad;
      }

      // An advert can only be shown once.
      if (!adRequested) {
        // Flag for whether it has been asked for.
        adRequested = true;
        
        // Request the video.
        video.LoadAd(CreateRequest (), id);
        
        // Raised only when a request is actually sent, not for repeat calls while one is pending.
        if (OnAdRequested != null) {
          OnAdRequested ();
        }
      }
    }

    /// <summary>
    /// Called when the game window is focused or unfocused.
    /// </summary>
    /// <remarks>
    /// Allows for the player to interact with the AdMob advert.
    /// </remarks>
    private void OnApplicationPause (bool isPaused)
    {
      // Both calls do nothing while pausing and act only on resume. The reward is forwarded before
      // the close, so listeners have credited the player by the time they see the close.
      TriggerAdRewarded (isPaused);
      TriggerAdClosed (isPaused);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void FixedUpdate ()
    {
      // The SDK's loaded event only sets a flag, and the event is forwarded here from Unity's
      // update loop instead. FixedUpdate does not run while Time.timeScale is zero, so the event
      // waits until time resumes.
      if (!adLoaded) {
        return;
      }

      // Cleared first so each load is forwarded only once.
      adLoaded = false;

      if(OnAdLoaded != null){
        OnAdLoaded ();
      }
    }

    /// <summary>
    /// Triggers the ad rewarded.
    /// </summary>
    private void TriggerAdRewarded (bool isPaused)
    {
      // A cached reward is forwarded on resume and then dropped, so each reward is paid only once.
      if (isPaused || adReward == null) {
        return;
      }

      if(OnAdRewarded != null){
        OnAdRewarded (adReward.Type, adReward.Amount);
      }

      adReward = null;
    }

    /// <summary>
    /// Triggers the ad closed.
    /// </summary>
    private void TriggerAdClosed (bool isPaused)
    {
      // Clearing adRequested lets the next LoadAd send a new request. Until a close is processed
      // here, LoadAd sends nothing.
      if (isPaused || !adClosed) {
        return;
      }

      adClosed = false;
      adRequested = false;

      if(OnAdClosed != null){
        OnAdClosed ();
      }
    }

    /// <summary>
    /// Handles an ad loaded event.
    /// </summary>
    private void HandleAdLoaded (object sender, EventArgs args)
    {
      adLoaded = true;
    }

    /// <summary>
    /// Handles an ad started event.
    /// </summary>
    private void HandleAdStarted (object sender, EventArgs args)
    {
      if(OnAdStarted != null){
        OnAdStarted ();
      }
    }

    /// <summary>
    /// Handles an ad rewarded event.
    /// </summary>
    private void HandleAdRewarded (object sender, Reward reward)
    {
      // Cache the reward, because the player can return to the game a bit late.
      adReward = reward;
    }

    /// <summary>
    /// Handles an ad closed event.
    /// </summary>
    private void HandleAdClosed (object sender, EventArgs args)
    {
      // Only flags the close; listeners hear of it on the next resume, after any reward.
      adClosed = true;
    }

    /// <summary>
    /// Handles an ad failed to load event.
    /// </summary>
    private void HandleAdFailedLoad (object sender, AdFailedToLoadEventArgs args)
    {
      // Clearing the flag lets the next LoadAd retry. Unlike a load, a failure is forwarded at
      // once rather than from the update loop.
      adRequested = false;

      if(OnAdFailedToLoad != null){
        OnAdFailedToLoad ();
      }
    }

    /// <summary>
    /// Whether the an ad is ready or not.
    /// </summary>
    /// <returns><c>true</c> if is ready; otherwise, <c>false</c>.</returns>
    public override bool IsReady ()
    {
      // False before the first LoadAd, when no video object exists yet.
      return video != null && video.IsLoaded ();
    }

    /// <summary>
    /// Show the ad.
    /// </summary>
    public override void Show ()
    {
      if (IsReady ()) {
        video.Show ();
      }
    }

    /// <summary>
    /// Creates the request.
    /// </summary>
    /// <returns>The request.</returns>
    protected AdRequest CreateRequest ()
    {
      AdRequest.Builder request = new AdRequest.Builder ();
      
      // Create a list of devices to provide test ads to.
      if (Debug.isDebugBuild) {
        for (int i = 0; i < testDevices.Length; ++i) {
          request.AddTestDevice (testDevices [i]);
        }
      }
      
      return request.Build ();
    }
  }
}
