namespace NordaVel.Adverts
{
  /// <summary>
  /// An interstitial that does nothing.
  /// </summary>
  public class NullInterstitial : Interstitial
  {

    /// <summary>
    /// Requests the start of a video play.
    /// </summary>
    public override void LoadAd ()
    {
    }

    /// <summary>
    /// Show the ad.
    /// </summary>
    public override void Show ()
    {
      // Closes immediately, so callers waiting for the closed event carry on without an advert.
      if(OnAdClosed != null){
        OnAdClosed ();
      }
    }
  }
}
