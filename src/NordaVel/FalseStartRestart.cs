using System.Collections;
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel {
    /**
   * Automatically reloads the race if it's detected as a false start.
   */
    public class FalseStartRestart : BaseBehaviour {
        [SerializeField]
        private LoaderBehaviour loader;

        [SerializeField]
        private float delay = 3.0f;

        private bool isRestartCalled = false;

        private void OnEnable() {
            RaceStartController.onFalseStart += FalseStart;
        }

        private void OnDisable() {
            RaceStartController.onFalseStart -= FalseStart;
        }

        /**
       * Detect a false start and schedule a race reload.
       */
        private void FalseStart() {
            // Handlers fire every frame while the car is moving during the countdown, so the
            // restart is scheduled only once.
            if (!isRestartCalled) {

                isRestartCalled = true;
                StartCoroutine(DelayedRestart());

            }
        }

        /**
       * Try to call for a race reload after a configurable delay.
       */
        IEnumerator DelayedRestart() {
            
            // Waits in scaled time, so a timeScale of 0 holds the reload back.
            yield return new WaitForSeconds(delay);
            loader.ReloadAfterAd();

        }
    }
}
