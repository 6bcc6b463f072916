/*
 * Opens the false start tutorial popup after a delay once the false start event fires while this
 * component is enabled, then freezes the game and mutes audio. The started flag limits this to one
 * showing per component instance. The session records that the false start was explained.
 */
using System.Collections;
using NordaVel.Engine;
using Race;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVel {
    /**
   * Displays tutorial on second false start but only in singleplayer mode.
   */
    public class FalseStartTutorial : BaseBehaviour {
        [SerializeField]
        private FalseStartTutorialPopupBehaviour popup;

        [SerializeField]
        private RaceStateMachineBehaviour race;

        [SerializeField]
        private CanvasScaler scaler;

        [SerializeField]
        private float delay = 1.0f;

        /// <summary>
        /// Holds the enumerator handed to StartCoroutine.
        /// </summary>
        private IEnumerator coroutine;

        private bool started;

        private Session session;

        protected override void Awake() {
            session = Session.GetInstance();

            base.Awake();
        }

        /**
       * Check if all dependencies are properly resolved.
       */
        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(popup);
            IsAssigned(race);
            IsAssigned(scaler);
            IsAssigned(session);
        }

        private void OnEnable() {
            RaceStartController.onFalseStart += FalseStart;
        }

        private void OnDisable() {
            RaceStartController.onFalseStart -= FalseStart;
        }

        /// <summary>
        /// Later events are ignored once started is set, so an event that fires on many frames
        /// still yields one popup.
        /// </summary>
        private void FalseStart() {
            if (!started) {
                started = true;
                coroutine = ShowTutorial();
                StartCoroutine(coroutine);
            }
        }

        private IEnumerator ShowTutorial() {
            // The wait runs on scaled time, so it completes only while timeScale is above zero.
            yield return new WaitForSeconds(delay);
            ShowPopup();
        }

        private void ShowPopup() {
            race.ShowTutorial();
            this.scaler.enabled = true;

            // Screens wider than 1280 pixels use a 1024 by 600 reference resolution; narrower ones
            // keep the scaler's configured value.
            if (Screen.width > 1280) {
                this.scaler.referenceResolution = new Vector2(1024, 600);
            }

            this.popup.Open();
            session.SetFalseStartExplained(true);

            // A timeScale of 0 stops scaled time and deltaTime-driven motion, and a listener
            // volume of 0 silences all audio, until other code restores them.
            Time.timeScale = 0.0f;
            AudioListener.volume = 0f;
        }
    }
}
