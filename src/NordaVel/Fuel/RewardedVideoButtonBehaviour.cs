/*
 * Grants fuel for watching a rewarded video ad. While enabled it registers as the ad manager's
 * video listener and keeps an ad loading. It is clickable only when an ad is ready and
 * rewardAmount fits the remaining capacity. Clicking shows the ad, and when the ad reports a
 * reward the server is asked to add rewardAmount from the rewarded-video source. Delayed retries
 * and full-capacity handling work as in the pour button.
 */
using UnityEngine;
using UnityEngine.UI;

using NordaVel.Engine;
using NordaVel.Adverts;

namespace NordaVel.Fuel
{
    /// <summary>
    /// Rewarded Video Button Behaviour
    /// </summary>
	[RequireComponent (typeof (Button))]
	[RequireComponent (typeof (ServerRefuelingBehaviour))]
    public class RewardedVideoButtonBehaviour : BaseBehaviour, RewardedVideoListener
    {
		[SerializeField] private byte rewardAmount;
		[SerializeField] private GameObject loading;

		[SerializeField] private byte maxReties;
		[SerializeField] private float retriesDelay;

        private Button button;
        
		private FuelState fuel;

		private AdManager adverts;
		
		private ServerRefuelingBehaviour server;

		private byte retries;

        protected override void Awake()
        {
            button = GetComponent <Button> ();
			
			fuel = FuelState.GetInstance ();
			
			adverts = Singleton <AdManager>.GetInstance ();
			
			server = GetComponent <ServerRefuelingBehaviour> ();
			
            base.Awake ();
        }
        
        protected override void CheckDependencies ()
        {
            base.CheckDependencies ();
            
            IsAssigned (button);
			IsAssigned (fuel);
			IsAssigned (adverts);
			IsAssigned (server);
        }

        // MonoBehaviour
        
        protected void OnEnable ()
        {
			// The listener is registered before the first load, so AdLoaded can reach this button.
			adverts.AddVideoListener (this);
            
			fuel.OnAmountChange += HandleAmountChange;
			server.OnRefueled += AddReward;
			server.OnRefuelFailed += RetryPersistReward;
			server.OnFullCapacity += FullCapacity;
			
            adverts.rewardedVideo.LoadAd ();
			
			ToggleButton ();
        }
        
        protected void OnDisable ()
        {
            adverts.RemoveVideoListener ();

			fuel.OnAmountChange -= HandleAmountChange;
			server.OnRefueled -= AddReward;
			server.OnRefuelFailed -= RetryPersistReward;
			server.OnFullCapacity -= FullCapacity;
        }
        
        // Button
        
        protected void ToggleButton ()
        {
			button.interactable = adverts.rewardedVideo.IsReady () && fuel.HasFreeCapacity(rewardAmount);
        }
        
        // RewardedVideoListener
        
        public void AdLoaded ()
        {
            ToggleButton ();
        }
        
        public void AdClosed ()
        {
            // A new ad is requested as soon as one closes; ToggleButton then shows whether one is
            // ready yet.
            adverts.rewardedVideo.LoadAd ();
            
            ToggleButton ();
        }

        public void AdRewarded (string reward, double amount)
        {
            // The ad's own reward name and amount are ignored; the server is asked for
            // rewardAmount.
            PersistReward (reward, amount);
        }

        public void AdFailedToLoad ()
        {
            // Reloads at once, with no delay and no limit on repeated failures.
            adverts.rewardedVideo.LoadAd ();
        }

        // Button Behaviour
        
        public void RefreshInterface ()
        {
			ToggleButton ();
        }

        // Rewarded Video

        protected void PersistReward (string reward, double amount)
        {
			retries = 0;

			loading.SetActive (true);
			server.RefuelRewardedVideo (rewardAmount);
        }
		
		protected void RetryPersistReward ()
		{
			// Counted as in the pour button: at most maxReties retries after the first request.
			if (retries++ < maxReties)
			{
				StartCoroutine (DelayedRefuelRewardedVideo ());
				
				return;
			}

			loading.SetActive (false);
		}
		
		protected System.Collections.IEnumerator DelayedRefuelRewardedVideo ()
		{
			yield return new WaitForSeconds (retriesDelay);
			
			server.RefuelRewardedVideo (rewardAmount);
		}
		
		protected void FullCapacity ()
		{
			loading.SetActive (false);
		}
		
		protected void AddReward (sbyte amount, ushort freeAfter)
		{
			loading.SetActive (false);

			// The free-after time in the reply is not applied here, so the free-fuel timer is left
			// unchanged.
			fuel.AddAmount ((byte) amount);
		}	

		// Events
		
		protected void HandleAmountChange (byte amount)
		{
			ToggleButton ();
		}

		// OnClick
		
        public void OnClick ()
        {
			adverts.rewardedVideo.Show ();
		}
    }
}
