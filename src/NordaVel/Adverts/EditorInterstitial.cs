using UnityEngine;
using System.Collections;

namespace NordaVel.Adverts
{
  /// <summary>
  /// Simulation of Interstitial ad played in the Unity Editor.
  /// </summary>
  public class EditorInterstitial : Interstitial
  {
    /// <summary>
    /// The ad GameObject to display when successfully opened.
    /// </summary>
    public GameObject ad;

    /// <summary>
    /// The chance of load success when requested.
    /// </summary>
    [Range(0, 100)]
    public byte loadSuccessRate;

    /// <summary>
    /// The time it took to load an ad.
    /// </summary>
    public float delay = 1;

    /// <summary>
    /// Requests the start of a ad play.
    /// </summary>
    public override void LoadAd ()
    {
      // Each call starts its own coroutine, so calls made within delay of each other give
      // overlapping results.
      StartCoroutine (FakeRequest());
    }

    /// <summary>
    /// Runs the routine passing the given amount of <see cref="delay"/>, reporting the success rate of the request.
    /// </summary>
    protected IEnumerator FakeRequest ()
    {
      // Real time is used, so the simulated load still finishes while Time.timeScale is zero.
      float start = Time.realtimeSinceStartup;
      
      while (Time.realtimeSinceStartup < start + delay) {
        yield return null;
      }

      // With loadSuccessRate 70, rolls 0 to 69 succeed, roughly 70 percent of the time. A rate of
      // 0 never succeeds.
      if ((byte)(Random.value * 100) < loadSuccessRate) {
        SuccessfulRequest ();
      } else {
        FailedRequest ();
      }
    }

    /// <summary>
    /// Successful load of ad.
    /// </summary>
    protected void SuccessfulRequest ()
    {
      if(OnAdLoaded != null){
        OnAdLoaded ();
      }
    }

    /// <summary>
    /// Unsuccessful load of ad.
    /// </summary>
    protected void FailedRequest ()
    {
      if(OnAdFailedToLoad != null){
        OnAdFailedToLoad ();
      }
    }

    /// <summary>
    /// Show the ad.
    /// </summary>
    public override void Show ()
    {
      // The simulated ad appears whether or not a load succeeded.
      ad.SetActive(true);

      if(OnAdOpened != null){
        OnAdOpened ();
      }
    }

    /// <summary>
    /// Closes the ad.
    /// </summary>
    public void OnClose ()
    {
      // Only OnClose hides the ad and raises closed; nothing else in this class does.
      ad.SetActive(false);

      if(OnAdClosed != null){
        OnAdClosed ();
      }
    }
  }
}
