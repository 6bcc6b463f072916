using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using NordaVel.Engine;
using System;

namespace NordaVel.Adverts
{
  /// <summary>
  /// Manager for showing adverts for the game.
  /// </summary>
  public class AdManager : Singleton<AdManager>
  {
    /// <summary>
    /// Time passed for the interstitial to timeout.
    /// </summary>
    private float timePassed;

    /// <summary>
    /// Whether is waiting for interstitial to start or not.
    /// </summary>
    private bool isWaiting;

    /// <summary>
    /// Whether the interstitial is ready or not.
    /// </summary>
    private bool isReady;

    /// <summary>
    /// Whether advers are disabled or not.
    /// </summary>
    private bool isDisabled;

    /// <summary>
    /// The multiplayer game state instance.
    /// </summary>
    private MultiplayerGameState multiplayer;

    /// <summary>
    /// The provider for the adverts.
    /// </summary>
    private Provider provider;

    /// <summary>
    /// The provider's interstitial.
    /// </summary>
    private Interstitial interstitial;

    /// <summary>
    /// Provider null interstitial.
    /// </summary>
    /// <remarks>
    /// This is used when an interstitial has been requested too early.
    /// </remarks>
    [SerializeField]
    private Interstitial nullInterstitial;

    /// <summary>
    /// The maximum time an interstitial can be loaded after navigating to an appropriate page.
    /// </summary>
    public float interstitialTimeout;
    
    /// <summary>
    /// Delegate called when an advert is closed.
    /// </summary>
    public Action OnAdClosed;

    /// <summary>
    /// Gets the player instance.
    /// </summary>
    /// <value>The player instance.</value>
    [HideInInspector]
    public PlayerBehaviour player { get; private set; }

    /// <summary>
    /// Gets the rewarded video instance.
    /// </summary>
    /// <value>The rewarded video.</value>
    [HideInInspector]
    public RewardedVideo rewardedVideo { get; private set; }

    /// <summary>
    /// Video listener.
    /// </summary>
    private Stack<RewardedVideoListener> rewardedVideoListeners;

    /// <summary>
    /// The video currently being shown.
    /// </summary>
    private RewardedVideoListener rewardedVideoListener {
      get {
        // Only the most recently added listener receives video events. An empty stack gives null,
        // which every handler checks before calling.
        if(0 < rewardedVideoListeners.Count){
          return rewardedVideoListeners.Peek();
        }else{
          return null;
        }
      } 
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AdManager"/> class.
    /// </summary>
    protected AdManager ()
    {
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake ()
    {
      base.Awake ();

      // Requires an AdMobProvider component on this same GameObject; no other provider type is
      // looked up here.
      provider = GetComponent<AdMobProvider>();

      // The null interstitial only needs the closed event, because its Show raises nothing else.
      // This way a caller's onClosed runs whichever interstitial it was given.
      nullInterstitial.OnAdClosed +=
        HandleAdClosed;

      interstitial = provider.GetInterstitial();
      interstitial.OnAdLoaded +=
        HandleAdLoaded;
      interstitial.OnAdOpened +=
        HandleAdOpened;
      interstitial.OnAdClosed +=
        HandleAdClosed;
      interstitial.OnAdFailedToLoad +=
        HandleAdFailedToLoad;

      rewardedVideoListeners = new Stack<RewardedVideoListener>();

      rewardedVideo = provider.GetRewardedVideo();
      rewardedVideo.OnAdLoaded +=
        HandleVideoLoaded;
      rewardedVideo.OnAdClosed +=
        HandleVideoClosed;
      rewardedVideo.OnAdRewarded +=
        HandleVideoRewarded;

      multiplayer = Singleton<MultiplayerGameState>.GetInstance();
    }

    /// <summary>
    /// Start
    /// </summary>
    protected override void Start ()
    {
      // StartWaiting reads player, so RegisterPlayer must have been called before Start runs.
      StartWaiting();
    }

    /// <summary>
    /// Registers the player.
    /// </summary>
    /// <param name="player">Player.</param>
    public void RegisterPlayer (PlayerBehaviour player)
    {
      this.player = player;
    }
		
		/// <summary>
		/// Starts waiting for an appropriate time to show the interstitial.
		/// </summary>
    public void StartWaiting ()
    {
      // Player must have adverts enabled.
      if(!player.showAdverts){
        return;
      }

      // Don't start until player has completed first lap.
      if(!player.tutorial.FirstLap() && !player.tutorial.Customization()){
        return;
      }

      // Don't restart if already waiting.
      if(isWaiting){
        return;
      }

      // A fresh wait clears isReady, so an interstitial loaded earlier is not offered again until
      // a new one loads. The countdown starts once either the first lap or customization is done.
      timePassed = 0;
      isWaiting = true;
      isReady = false;
    }

		/// <summary>
		/// Stops waiting for an appropriate time to show the interstitial.
		/// </summary>
    public void StopWaiting ()
    {
      // timePassed is left as it is, but the next StartWaiting resets it to zero.
      isWaiting = false;
    }
		
		/// <summary>
		/// Skips waiting for an appropriate time to show the interstitial.
		/// </summary>
    public void SkipWaiting ()
    {
      if(isWaiting){
        // This only has an effect while the timer runs. Because Update compares with strict
        // less-than, one more frame's delta must push timePassed past the timeout before the load
        // is requested.
        timePassed = interstitialTimeout;
      }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update ()
    {
			// Check waiting timeout.
			if(isWaiting){
				// Unscaled time keeps the countdown running while the game is paused with
				// Time.timeScale at zero.
				timePassed += Time.unscaledDeltaTime;

				// With interstitialTimeout 30 and 0.02-second frames, the load is requested after
				// about 1500 frames, on the first frame that takes timePassed above 30.
				if(interstitialTimeout < timePassed){
					// The flag is cleared before requesting, so each wait sends exactly one load.
					isWaiting = false;
					RequestInterstitial();
				}
			}
    }

    /// <summary>
    /// The interstitial advert ad.
    /// </summary>
    /// <returns>The interstitial ad.</returns>
    public Interstitial GetInterstitialAd (Action onClosed)
    {
      // Callers always get something they can call Show on. When no ad is ready, or multiplayer
      // skips adverts, the null interstitial just raises closed, so onClosed still runs.
      if (isReady && !multiplayer.SkipAdverts ()) {
        // The callback is stored in both branches. A later call replaces a pending callback, and
        // only the latest one runs.
        OnAdClosed = onClosed;
        return interstitial;
      } else {
        OnAdClosed = onClosed;
        return nullInterstitial;
      }
    }

    /// <summary>
    /// Request an interstitial ad.
    /// </summary>
    protected void RequestInterstitial ()
    {
      // The outcome comes back through HandleAdLoaded or HandleAdFailedToLoad.
      interstitial.LoadAd ();
    }

		/// <summary>
		/// Stop any future adverts.
		/// </summary>
    public void DisableAdverts ()
    {
			// Ends the current wait and withdraws any loaded ad. The flag also keeps later loads
			// from setting isReady.
			isWaiting = false;
			isReady = false;

      isDisabled = true;
    }

    /// <summary>
    /// Handles an ad loading event.
    /// </summary>
    protected void HandleAdLoaded ()
    {
      // StartWaiting does not check isDisabled, so after DisableAdverts a restarted wait can still
      // load an ad. This line keeps isReady false in that case.
      isReady = !isDisabled;
    }

    /// <summary>
    /// Handles an ad failed to load event.
    /// </summary>
    protected void HandleAdFailedToLoad ()
    {
			// Handle timeout for waiting.
      StartWaiting();
    }

    /// <summary>
    /// Handles an ad opened event.
    /// </summary>
    protected void HandleAdOpened ()
    {
      // Once an ad is opened, the same ad is not handed out again.
      isReady = false;
    }

    /// <summary>
    /// Handles an ad closed event.
    /// </summary>
    protected void HandleAdClosed ()
    {
			// Wait for next interstitial ad.
			StartWaiting();

      // The wait restarts before the callback runs. The callback is cleared afterwards, so one
      // close runs it only once; a callback that sets OnAdClosed during its own call is cleared
      // too.
      if(OnAdClosed != null){
        OnAdClosed();

        OnAdClosed = null;
      }
    }

		/// <summary>
		/// Adds the video listener.
		/// </summary>
		/// <param name="listener">Listener.</param>
    public void AddVideoListener (RewardedVideoListener listener)
    {
      // The newest listener takes over video events until it is removed.
      rewardedVideoListeners.Push(listener);
    }

		/// <summary>
		/// Removes the video listener.
		/// </summary>
    public void RemoveVideoListener ()
    {
      // Stack.Pop throws on an empty stack, so every RemoveVideoListener must pair with an earlier
      // AddVideoListener.
      rewardedVideoListeners.Pop();

      if(rewardedVideoListener != null){
        // The listener uncovered by the pop is asked to refresh, because events went to the
        // listener above it in the meantime.
        rewardedVideoListener.RefreshInterface();
      }
    }

    /// <summary>
    /// Handles a video loaded event.
    /// </summary>
    protected void HandleVideoLoaded ()
    {
      if(rewardedVideoListener != null){
        rewardedVideoListener.AdLoaded();
      }
    }
		
		/// <summary>
		/// Handles the closed video event
		/// </summary>
    protected void HandleVideoClosed ()
    {
      if(rewardedVideoListener != null){
        rewardedVideoListener.AdClosed();
      }
    }
		
		/// <summary>
		/// Handles the rewarded video event.
		/// </summary>
		/// <param name='reward'>
		/// Reward.
		/// </param>
		/// <param name='amount'>
		/// Amount.
		/// </param>
    protected void HandleVideoRewarded (string reward, double amount)
    {
      if(rewardedVideoListener != null){
        rewardedVideoListener.AdRewarded(reward, amount);
      }
    }
  }
}
