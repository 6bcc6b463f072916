using NordaVel.Engine;
using System;

namespace NordaVel.Adverts
{
  /// <summary>
  /// A Rewareded Video ad.
  /// </summary>
  /// Designed to cover the page it is played on.
  public abstract class RewardedVideo : BaseBehaviour
  {
    /// <summary>
    /// Delegate for an ad requested event.
    /// </summary>
    public Action OnAdRequested;
		
    /// <summary>
    /// Delegate for an ad loaded event.
    /// </summary>
    public Action OnAdLoaded;
		
    /// <summary>
    /// Delegate for an ad started event.
    /// </summary>
    public Action OnAdStarted;

    /// <summary>
    /// Delegate for an ad rewarded event.
    /// </summary>
    public Action<string, double> OnAdRewarded;

    /// <summary>
    /// Delegate for an ad closed event.
    /// </summary>
    public Action OnAdClosed;

    /// <summary>
    /// Delegate for an ad failed to load event.
    /// </summary>
    public Action OnAdFailedToLoad;

    /// <summary>
    /// Requests the start of a video play.
    /// </summary>
    public abstract void LoadAd ();

    /// <summary>
    /// Show the ad.
    /// </summary>
    public abstract void Show ();

    /// <summary>
    /// Whether the an ad is ready or not.
    /// </summary>
    /// <returns><c>true</c> if is ready; otherwise, <c>false</c>.</returns>
    public abstract bool IsReady ();
  }
}
