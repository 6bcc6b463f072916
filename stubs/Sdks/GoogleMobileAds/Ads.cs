// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load at once; Show plays a full-screen ad that pauses and resumes the app.
#pragma warning disable CS0067 // OnAdFailedToLoad: the stand-in always loads
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            /// <summary>
            /// The device id is ignored in this stub, whereas the SDK registers it so that device
            /// receives test ads.
            /// </summary>
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class InterstitialAd
    {
        public static int ShownCount;

        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            // Here LoadAd succeeds at once and raises OnAdLoaded before it returns, for
            // interstitials and rewarded videos alike, unlike the SDK, which loads over the
            // network and raises OnAdLoaded or OnAdFailedToLoad later.
            loaded = true;
            Debug.Log("GoogleMobileAds: interstitial " + adUnitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            ShownCount++;
            Debug.Log("GoogleMobileAds: interstitial " + adUnitId + " shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            FullScreen.Pause(true);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
            FullScreen.Pause(false);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        public static int ShownCount;

        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public static RewardBasedVideoAd Instance { get { return instance; } }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            Debug.Log("GoogleMobileAds: rewarded video " + adUnitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            ShownCount++;
            Debug.Log("GoogleMobileAds: rewarded video shown");
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            FullScreen.Pause(true);
            // The reward is fixed here, unlike the SDK, which reports the type and amount set for
            // the ad unit.
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
            FullScreen.Pause(false);
        }
    }

    static class FullScreen
    {
        // A full-screen ad takes the app to the background and back.
        internal static void Pause(bool paused)
        {
            FrameLoop.ApplicationPause(paused);
        }
    }
}
