/*
 * Shows the daily bonus popup when the player has a bonus day waiting, and moves the reward around
 * it. ShowPopup reads and clears the player's bonus day and opens the popup. When the popup opens
 * the reward is paid out of the balance, and when it closes the same amount is added back after
 * rewardDelay seconds. The popup handlers are attached only while this component is enabled.
 */
using System.Collections;
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel {
	public class ShowDailyBonusBehaviour : BaseBehaviour
    {
        [SerializeField]
        private DailyBonusPopup popup;
        [SerializeField]
        private PlayerBehaviour player;
        [SerializeField]
        private float rewardDelay;

        protected override void CheckDependencies()
        {
            base.CheckDependencies();

            IsAssigned(popup);
            IsAssigned(player);
        }

        protected void OnEnable()
        {
            popup.OnOpen += AdjustCoinBalance;
            popup.OnClose += AddDailyBonus;
        }

        protected void OnDisable()
        {
            popup.OnOpen -= AdjustCoinBalance;
            popup.OnClose -= AddDailyBonus;
        }

        public bool IsReady()
        {
            return (0 < player.dailyBonusDay);
        }

        public void ShowPopup()
        {
            uint day = player.dailyBonusDay;
            // Clearing the day here makes IsReady false afterwards, so the same day's popup is not
            // offered twice.
            player.dailyBonusDay = 0;
            popup.SetToday(day, GameSettings.settings.dailyBonuses);
            popup.Open();
        }

        private void AdjustCoinBalance()
        {
            // Runs on the popup's OnOpen event, before the reward is added back on close.
            player.ClampedPayCurrency(player.dailyBonusReward);
        }

        private void AddDailyBonus()
        {
            StartCoroutine(RollRewardWithDelay());
        }

        private IEnumerator RollRewardWithDelay()
        {
            yield return new WaitForSeconds(rewardDelay);
            player.AddCurrency(player.dailyBonusReward);
        }

        public bool IsOpened()
        {
            // Counts as open while a bonus day is still waiting or while the popup object is
            // active in the hierarchy.
            return (0 < player.dailyBonusDay || popup.gameObject.activeInHierarchy);
        }
    }
}
