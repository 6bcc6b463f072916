/*
 * Asks the backend API to grant free coins and turns the reply into one of three events.
 * RewardFreeCoins sends the device's local time with its offset. Rewarded parses a CREATED body
 * into an amount and a wait time, maps status 422 to OnLimitExceeded and sends every other code to
 * OnRewardFailed. Each event is raised only when it has a subscriber.
 */
using System;
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel.FreeCoins
{
    public class ServerFreeCoinsBehaviour : BaseBehaviour
    {
        /// <summary>
        /// JsonUtility maps JSON keys to fields by name, so these fields must stay public and keep
        /// these exact names.
        /// </summary>
        [Serializable]
        internal class FreeCoinsRewarded
        {
            public ushort free_coins_amount;
            public uint free_coins_after;

            public FreeCoinsRewarded(ushort amount, uint after)
            {
                free_coins_amount = amount;
                free_coins_after = after;
            }
        }

        private NordaVel.Api server;

        public Action<ushort, uint> OnRewarded;
        public Action OnLimitExceeded;
        public Action OnRewardFailed;

        protected override void Awake()
        {
            server = Singleton<NordaVel.Api>.GetInstance();
            base.Awake();
        }

        protected override void CheckDependencies()
        {
            base.CheckDependencies();
            IsAssigned(server);
        }

        public void RewardFreeCoins()
        {
            // Sends the local time with its UTC offset, in a format like
            // 2000-01-01T12:00:00+02:00, whatever the device's calendar and separators.
            var localTimeString = DateTime.Now.ToString(@"yyyy-MM-dd""T""HH:mm:sszzz", System.Globalization.CultureInfo.InvariantCulture);
            server.RewardFreeCoins(localTimeString, Rewarded);
        }

        protected void Rewarded(Response response)
        {
            if (response.code == ResponseCode.CREATED)
            {
                FreeCoinsRewarded json = JsonUtility.FromJson<FreeCoinsRewarded>(response.body);
                if (OnRewarded != null)
                {
                    OnRewarded(json.free_coins_amount, json.free_coins_after);
                }

            }
            else if (response.code == 422)
            {
                if (OnLimitExceeded != null)
                {
                    OnLimitExceeded();
                }
            }
            else
            {
                // Every code other than CREATED and 422 lands here, and the listener may retry the
                // request.
                if (OnRewardFailed != null)
                {
                    OnRewardFailed();
                }
            }
        }
    }
}
