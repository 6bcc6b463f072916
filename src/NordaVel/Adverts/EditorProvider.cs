namespace NordaVel.Adverts
{
  /// <summary>
  /// Provider for editor adverts.
  /// </summary>
  public class EditorProvider : Provider
  {
    /// <summary>
    /// The interstitial.
    /// </summary>
    public EditorInterstitial interstitial;

    /// <summary>
    /// The rewarded video.
    /// </summary>
    public EditorRewardedVideo rewardedVideo;

    /// <summary>
    /// Gets the interstitial ad.
    /// </summary>
    /// <returns>The interstitial.</returns>
    public override Interstitial GetInterstitial ()
    {
      // Returns the serialized simulation objects. AdManager's Awake fetches an AdMobProvider
      // component, so it does not pick up this provider.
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
