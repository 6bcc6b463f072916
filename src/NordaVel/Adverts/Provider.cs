using NordaVel.Engine;

namespace NordaVel.Adverts
{
  /// <summary>
  /// Provider for showing an advert.
  /// </summary>
  public abstract class Provider : BaseBehaviour 
  {
    /// <summary>
    /// Gets the interstitial.
    /// </summary>
    /// <returns>The interstitial.</returns>
    public abstract Interstitial GetInterstitial ();

    /// <summary>
    /// Gets the rewarded video.
    /// </summary>
    /// <returns>The rewarded video.</returns>
    public abstract RewardedVideo GetRewardedVideo ();
  }
}
