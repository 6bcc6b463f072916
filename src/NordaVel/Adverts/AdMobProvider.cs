namespace NordaVel.Adverts
{
  /// <summary>
  /// Provider for AdMob advertisements.
  /// </summary>
  public class AdMobProvider : Provider
  {
    /// <summary>
    /// The interstitial.
    /// </summary>
    public AdMobInterstitial interstitial;

    /// <summary>
    /// The rewarded video.
    /// </summary>
    public AdMobRewardedVideo rewardedVideo;

    /// <summary>
    /// Gets the interstitial ad.
    /// </summary>
    /// <returns>The interstitial.</returns>
    public override Interstitial GetInterstitial ()
    {
      // Both ads come from serialized fields, so each getter returns null if nothing was assigned
      // in the inspector.
      return interstitial;
    }
		
		/// <summary>
		/// Gets the rewarded video.
		/// </summary>
		/// <returns>The rewarded video.</returns>
    public override RewardedVideo GetRewardedVideo ()
    {
      return rewardedVideo;
    }
  }
}
