using UnityEngine;
using NordaVel.Engine;
using GoogleMobileAds.Api;

namespace NordaVel.Adverts
{
  /// <summary>
  /// Provider for showing AdMob adverts.
  /// </summary>
  public class AdMobAdvertisement : BaseBehaviour
  {
    public string[] testDevices = new string[] {
      "TEST_DEVICE_ID_1",
      "TEST_DEVICE_ID_2",
      "TEST_DEVICE_ID_3",
      "TEST_DEVICE_ID_4"
    };

    /// <summary>
    /// Creates the request.
    /// </summary>
    /// <returns>The request.</returns>
    protected AdRequest CreateRequest ()
    {
      AdRequest.Builder request = new AdRequest.Builder ();

      // Create a list of devices to provide test ads to.
      if (Debug.isDebugBuild) {
        // Test devices are registered only in development builds. A release build's request
        // carries none of the listed devices.
        for (int i = 0; i < testDevices.Length; ++i) {
          request.AddTestDevice (testDevices [i]);
        }
      }
      
      return request.Build ();
    }
  }
}
