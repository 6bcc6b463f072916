using UnityEngine;
using GoogleMobileAds.Api;
using System;

namespace NordaVel.Adverts
{
  /// <summary>
  /// Provider for playing interstitial adverts from AdMob.
  /// </summary>
  public class AdMobInterstitial : Interstitial
  {
    private InterstitialAd interstitial;
    private bool adClosed;

    public string[] testDevices = new string[] {
      "TEST_DEVICE_ID_1",
      "TEST_DEVICE_ID_2",
      "TEST_DEVICE_ID_3",
      "TEST_DEVICE_ID_4"
    };

    public string id = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

    /// <summary>
    /// Requests the start of a ad play.
    /// </summary>
    public override void LoadAd ()
    {
      // A loaded ad that was never shown is replaced, so it is destroyed first.
      if (IsReady ()) {
        interstitial.Destroy ();
      }

      // Create an interstitial.
      interstitial = new InterstitialAd (id);

      // Register for ad events.
      interstitial.OnAdLoaded +=
        HandleAdLoaded;
      // The SDK's opening event is forwarded as OnAdOpened.
      interstitial.OnAdOpening +=
        HandleAdOpened;
      interstitial.OnAdClosed +=
        HandleAdClosed;
      interstitial.OnAdFailedToLoad +=
        HandleAdFailedLoad;

      // Request an interstitial.
      interstitial.LoadAd (CreateRequest());
    }

    /// <summary>
    /// Close the ad after returning to the game.
    /// </summary>
    private void OnApplicationPause (bool isPaused)
    {
      // OnAdClosed is raised only from here, on the first resume after the SDK reports the close.
      // Without a pause and resume after that close, it is never raised.
      if (isPaused || !adClosed) {
        return;
      }

      // Cleared first so a close is forwarded only once.
      adClosed = false;

      if (OnAdClosed != null) {
        OnAdClosed ();
      }
    }

    /// <summary>
    /// Handles an ad loaded event.
    /// </summary>
    private void HandleAdLoaded (object sender, EventArgs args)
    {
      if (OnAdLoaded != null) {
        OnAdLoaded ();
      }
    }

    /// <summary>
    /// Handles an ad opened event.
    /// </summary>
    private void HandleAdOpened (object sender, EventArgs args)
    {
      if (OnAdOpened != null) {
        OnAdOpened ();
      }
    }

    /// <summary>
    /// Handles an ad closed event.
    /// </summary>
    private void HandleAdClosed (object sender, EventArgs args)
    {
      // Only flags the close; forwarding waits for OnApplicationPause(false).
      adClosed = true;

      interstitial.Destroy ();
    }

    /// <summary>
    /// Handles an ad failed to load event.
    /// </summary>
    private void HandleAdFailedLoad (object sender, EventArgs args)
    {
      // Listeners hear of the failure before the ad object is destroyed; the failed one is kept
      // here, as a listener may already have loaded a new one.
      InterstitialAd failed = interstitial;
      if (OnAdFailedToLoad != null) {
        OnAdFailedToLoad ();
      }

      failed.Destroy ();
    }

    /// <summary>
    /// Whether the an ad is ready or not.
    /// </summary>
    /// <returns><c>true</c> if is ready; otherwise, <c>false</c>.</returns>
    private bool IsReady ()
    {
      // False before the first LoadAd, when no ad object exists yet.
      return interstitial != null && interstitial.IsLoaded ();
    }

    /// <summary>
    /// Show the ad.
    /// </summary>
    public override void Show ()
    {
      // If no ad is loaded, nothing is shown and no closed event follows.
      if (IsReady ()) {
        interstitial.Show ();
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
        // Test devices are added only in development builds.
        for (int i = 0; i < testDevices.Length; ++i) {
          request.AddTestDevice (testDevices [i]);
        }
      }
      
      return request.Build ();
    }
  }
}
