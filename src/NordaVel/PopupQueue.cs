/*
 * Orders the startup popups so the performance settings popup comes first and the daily bonus
 * follows it. Start shows whichever is ready, preferring performance. Closing the performance
 * popup then schedules the daily bonus half a second later.
 */
namespace NordaVel {
    using UnityEngine;
    using Engine;
    using System.Collections;

    public class PopupQueue : BaseBehaviour {
        [SerializeField] private PerformanceSettingsBehaviour performance;
        [SerializeField] private ShowDailyBonusBehaviour dailyBonus;

        protected override void CheckDependencies() {
            base.CheckDependencies();

            IsAssigned(this.performance);
            IsAssigned(this.dailyBonus);
        }

        protected void OnEnable() {
            this.performance.OnClose += this.ShowDailyBonus;
        }
        
        protected void OnDisable() {
            this.performance.OnClose -= this.ShowDailyBonus;
        }
        
        protected void Start() {
            if (this.performance.IsReady()) {
                this.performance.ShowPopup();
            } else if (this.dailyBonus.IsReady()) {
                this.dailyBonus.ShowPopup();
            }
        }
        
        protected void ShowDailyBonus() {
            // Readiness is checked when the performance popup closes and is not checked again
            // after the 0.5 second delay.
            if (this.dailyBonus.IsReady()) {
				this.StartCoroutine(this.Delay(this.dailyBonus.ShowPopup));
            }
        }
        
        protected IEnumerator Delay(System.Action callback) {
            yield return new WaitForSeconds(0.5f);
            
            // A null callback is skipped once the wait ends.
            if (null != callback) {
                callback();
            }
        }
    }
}
