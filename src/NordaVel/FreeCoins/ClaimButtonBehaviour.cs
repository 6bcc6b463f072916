/*
 * Runs the button that claims free coins by watching a rewarded video. Enabling registers it as
 * the ad listener, subscribes to the server's results and starts loading a video. A click shows
 * the video only when one is ready, and the reward callback asks the server to grant coins while
 * the loading object is shown. A granted reward adds the coins to the player, saves and restarts
 * the free-coins timer. A failed grant is retried after a delay, up to a set count.
 */
using NordaVel.Adverts;
using NordaVel.Engine;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel.FreeCoins
{
    [RequireComponent(typeof(Button))]
    public class ClaimButtonBehaviour : BaseBehaviour, RewardedVideoListener
    {
        [SerializeField] private Text label;

        [SerializeField] private string claimText;
        [SerializeField] private string loadingText;
        [SerializeField] private ServerFreeCoinsBehaviour server;
        [SerializeField] private PlayerBehaviour player;
        [SerializeField] private GameObject loading;

        [SerializeField] private byte maxReties;
        [SerializeField] private float retriesDelay;
        private byte retries;

        private AdManager adverts;
        private FreeCoinsState freeCoins;

        protected override void Awake()
        {
            // Both references are set here because OnEnable uses them right after Awake.
            // base.Awake comes last so the debug dependency check sees adverts already assigned.
            adverts = Singleton<AdManager>.GetInstance();
            freeCoins = FreeCoinsState.GetInstance();
            base.Awake();
        }

        protected override void CheckDependencies()
        {
            base.CheckDependencies();
            IsAssigned(adverts);
        }

        protected void OnEnable()
        {
            adverts.AddVideoListener(this);
            server.OnRewarded += AddFreeCoins;
            server.OnLimitExceeded += LimitExceeded;
            server.OnRewardFailed += RetryPersistReward;

            adverts.rewardedVideo.LoadAd();
            ToggleButton();
        }

        protected void OnDisable()
        {
            adverts.RemoveVideoListener();
            server.OnRewarded -= AddFreeCoins;
            server.OnLimitExceeded -= LimitExceeded;
            server.OnRewardFailed -= RetryPersistReward;
        }

        public void ToggleButton()
        {
            // Shows claimText only while a video is ready and loadingText otherwise; this runs on
            // enable, on load, on close and from RefreshInterface.
            label.text = adverts.rewardedVideo.IsReady() ? claimText : loadingText;
        }

        public void AdLoaded()
        {
            ToggleButton();
        }

        public void AdClosed()
        {
            // Loads the next video as soon as one closes, so the button can offer a claim again.
            adverts.rewardedVideo.LoadAd();
            ToggleButton();
        }

        public void AdRewarded(string reward, double amount)
        {
            PersistReward(reward, amount);
        }

        public void AdFailedToLoad()
        {
            adverts.rewardedVideo.LoadAd();
        }

        public void RefreshInterface()
        {
            ToggleButton();
        }

        protected void PersistReward(string reward, double amount)
        {
            // Each rewarded video resets the retry count, so the retry limit applies per video and
            // not per session.
            retries = 0;
            loading.SetActive(true);
            server.RewardFreeCoins();
        }

        protected void AddFreeCoins(ushort amount, uint freeAfter)
        {
            loading.SetActive(false);
            player.AddCurrency(amount);
            player.Persist();
            // Stores Time.realtimeSinceStartup together with freeAfter so FreeCoinsState counts
            // the waiting time from this moment.
            freeCoins.SetFreeAfter(freeAfter, Time.realtimeSinceStartup);
        }

        protected void LimitExceeded()
        {
        }

        protected void RetryPersistReward()
        {
            // The post-increment compares the old value. With maxReties 3, failures one to three
            // each schedule another request, and the fourth failure hides the loading object.
            if (retries++ < maxReties)
            {
                StartCoroutine(DelayedRewardFreeCoins());
            }
            else
            {
                loading.SetActive(false);
            }
        }

        protected IEnumerator DelayedRewardFreeCoins()
        {
            // WaitForSeconds uses scaled time, so a Time.timeScale of zero holds the retry back.
            yield return new WaitForSeconds(retriesDelay);
            server.RewardFreeCoins();
        }
        
        public void OnClick()
        {
            if (adverts.rewardedVideo.IsReady())
            {
                adverts.rewardedVideo.Show();
            }
        }
    }
}
