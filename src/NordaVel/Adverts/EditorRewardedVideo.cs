using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel.Adverts
{
  /// <summary>
  /// Simulation of a rewarded video played in the Unity Editor.
  /// </summary>
  public class EditorRewardedVideo : RewardedVideo
  {

    /// <summary>
    /// The GameObject for the video panel.
    /// </summary>
    [SerializeField]
    private GameObject video;

    /// <summary>
    /// The GameObject for the video timeout.
    /// </summary>
    [SerializeField]
    private Text timeout;

    /// <summary>
    /// The time it takes for the "video" to load.
    /// </summary>
    [SerializeField]
    private float loadTime;

    /// <summary>
    /// The chance at a successful load of the "video".
    /// </summary>
    [Range(0, 100)]
    [SerializeField]
    private byte loadSuccessRate;

    /// <summary>
    /// The length of the "video".
    /// </summary>
    [SerializeField]
    private float videoLength;

    /// <summary>
    /// The type of reward that would have been achieved.
    /// </summary>
    [SerializeField]
    private string rewardType;

    /// <summary>
    /// The amount of reward that would have been achieved.
    /// </summary>
    [SerializeField]
    private double rewardAmount;

    /// <summary>
    /// Flag for whether the ad required has been requested.
    /// </summary>
    private bool isRequested;

    /// <summary>
    /// Flag for whether the video is open.
    /// </summary>
    private bool isOpened;

    /// <summary>
    /// Flag for whether the video has been loaded or not.
    /// </summary>
    private bool isReady;

    /// <summary>
    /// When the video was opened.
    /// </summary>
    private float timeOpened;

    /// <summary>
    /// Requests the start of a video play.
    /// </summary>
    public override void LoadAd ()
    {
      // A pending or shown request blocks new ones. The flag clears only on a failed load or on
      // Close.
      if(isRequested){
        return;
      }

      // The previous video stops counting as ready while the new load runs.
      isReady = false;
      isRequested = true;

      StartCoroutine(FakeRequest());

      if(OnAdRequested != null){
        OnAdRequested ();
      }
    }

    /// <summary>
    /// Runs the routine passing the given amount of <see cref="loadTime"/>, reporting the success rate of the request.
    /// </summary>
    protected IEnumerator FakeRequest ()
    {
      // Real time, so the load finishes even while Time.timeScale is zero.
      float start = Time.realtimeSinceStartup;
      
      while (Time.realtimeSinceStartup < start + loadTime) {
        yield return null;
      }

      // Same roll as the editor interstitial: with rate 70, rolls 0 to 69 succeed.
      if ((byte)(Random.value * 100) < loadSuccessRate) {
        SuccessfulRequest ();
      } else {
        FailedRequest ();
      }
    }

    /// <summary>
    /// Successful load of video.
    /// </summary>
    protected void SuccessfulRequest ()
    {
      isReady = true;
      
      if(OnAdLoaded != null){
        OnAdLoaded ();
      }
    }

    /// <summary>
    /// Unsuccessful load of video.
    /// </summary>
    protected void FailedRequest ()
    {
      isReady = false;
      // Clearing isRequested lets the next LoadAd retry.
      isRequested = false;

      if(OnAdFailedToLoad != null){
        OnAdFailedToLoad ();
      }
    }

    /// <summary>
    /// Show the video.
    /// </summary>
    public override void Show ()
    {
      // Opens whether or not isReady is set.
      video.SetActive(true);
      timeout.gameObject.SetActive(true);

      // timeOpened counts down the seconds left, starting from videoLength.
      timeOpened = videoLength;
      isOpened = true;

      if(OnAdStarted != null){
        OnAdStarted ();
      }
    }

    /// <summary>
    /// Close the ad.
    /// </summary>
    public void Close ()
    {
      video.SetActive(false);

      // All three flags are reset, so the next LoadAd starts a fresh request.
      isOpened = false;
      isReady = false;
      isRequested = false;
      
      if(OnAdClosed != null){
        OnAdClosed ();
      }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected void Update ()
    {
      // Counting stops once the countdown reaches zero, so Reward runs at most once per Show. A
      // videoLength of zero or less never rewards.
      if(!isOpened || timeOpened <= 0){
        return;
      }

      // Scaled time, so the simulated video never finishes while Time.timeScale is zero, unlike
      // the load.
      timeOpened -= Time.deltaTime;

      if(timeOpened <= 0){
        timeout.gameObject.SetActive(false);

        Reward();
      }else{
        // With 2.3 seconds left the label shows 3. It reads 1 during the final second and is
        // hidden at zero.
        timeout.text = Mathf.CeilToInt(timeOpened).ToString();
      }
    }

    /// <summary>
    /// Reward the user.
    /// </summary>
    protected void Reward ()
    {
      if(OnAdRewarded != null){
        OnAdRewarded (rewardType, rewardAmount);
      }
    }

    /// <summary>
    /// Whether the video is ready.
    /// </summary>
    /// <returns><c>true</c>, if ready<c>false</c> otherwise.</returns>
    public override bool IsReady ()
    {
      return isReady;
    }
  }
}
