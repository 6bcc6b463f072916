/*
 * Popup listing the daily bonus days. SetToday styles tiles before today as past, today's tile as
 * current and later tiles as upcoming, and fills each tile's reward. Open and Close run the base
 * behaviour first, then fire the optional callbacks.
 */
using System;
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel {
    public class DailyBonusPopup: BasePopupBehaviour {
        [SerializeField] private DailyBonusDay[] days;
        [SerializeField] private DailyBonusStyle pastDayStyle;
        [SerializeField] private DailyBonusStyle todayStyle;
        [SerializeField] private DailyBonusStyle nextDayStyle;
        public Action OnOpen;
        public Action OnClose;

        protected override void CheckDependencies() {
            base.CheckDependencies();
        }

        public override void Open() {
            base.Open();
            if(OnOpen != null) {
                OnOpen();
            }
        }

        public override void Close() {
            base.Close();
            if(OnClose != null) {
                OnClose();
            }
        }

        public void SetToday(uint today, uint[] rewards) {
            // Turns the 1-based day into a 0-based index capped at the last tile. Example: with 7
            // tiles, day 3 becomes 2 and day 9 becomes 6.
            today = (uint)(Mathf.Min(today, days.Length) - 1);
            for (int i = 0; i < days.Length; i += 1) {
                if (i < today) {
                    days[i].ApplyStyle(pastDayStyle);
                }
                else if(i == today) {
                    days[i].ApplyStyle(todayStyle);
                }
                else {
                    days[i].ApplyStyle(nextDayStyle);
                }
                // rewards must have at least as many entries as there are tiles.
                days[i].SetReward(rewards[i]);
            }
        }
    }
}
