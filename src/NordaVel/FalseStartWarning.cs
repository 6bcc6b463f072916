/*
 * Spawns a warning prefab under the race interface the first time the false start event fires
 * while this component is enabled; the started flag makes later events do nothing.
 */
using NordaVel.Engine;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel {
    /**
   * Displays warning message in a popup style.
   */
    public class FalseStartWarning : BaseBehaviour {
        [SerializeField]
        private Transform raceInterface;

        [SerializeField]
        private GameObject prefab;

        private bool started = false;

        private Transform warning;

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(raceInterface);
            IsAssigned(prefab);
        }

        private void OnEnable() {
            RaceStartController.onFalseStart += FalseStart;
        }

        private void OnDisable() {
            RaceStartController.onFalseStart -= FalseStart;
        }

        private void FalseStart() {
            if (!started) {
                started = true;
                warning = Instantiate(prefab).transform;
                // Passing false keeps the prefab's local position, rotation and scale, so it sits
                // relative to the interface instead of keeping its world placement.
                warning.SetParent(raceInterface, false);
            }
        }
    }
}
