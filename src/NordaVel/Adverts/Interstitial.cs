using NordaVel.Engine;
using System;

namespace NordaVel.Adverts
{
  /// <summary>
  /// An Interstitial ad.
  /// </summary>
  /// Designed to cover the page it is played on.
  public abstract class Interstitial : BaseBehaviour
  {
    /// <summary>
    /// Delegate for an ad loaded event.
    /// </summary>
    public Action OnAdLoaded;

    /// <summary>
    /// Delegate for an ad opened event.
    /// </summary>
    public Action OnAdOpened;
		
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
  }
}
