using System;
using NordaVel.Engine;
using UnityEngine;

namespace NordaVel {
    /**
   * Second based countdown. Default MonoBehaviour.Update() wait for a new frame, which may be
   * significantly long. E.g. in serious devices a new frame will come every 2,5, 1 or 0 seconds.
   * Hence, a singular frame before the countdown elapses the counter so that counter values skip
   * several values. The countdown can handle this to some extend remaining closer to a one
   * second precision.
   */
    public class SecondsCountdownBehaviour : BaseBehaviour {

        /**
       * Last seconds handled earlier.
       */
        private int previousSeconds = 0;

        /**
       * How many actual seconds have passed since previously handled count.
       */
        private int currentSeconds = 0;

        /**
       * Total seconds to go. Value may be smaller than 0.
       */
        private int totalSeconds = 0;

        /**
       * Count of second to skip present of some second values due to bad update frame rate. It's
       * for internal use. 
       */
        private int deltaSeconds = 0;

        /**
       * Check whether to account timer elapse. Hence, when the configuration is run in a clean
       * environment Update() methods start being called even in an idle configuration that has
       * not started the counter.
       */
        private bool started = false;

        /**
       * Listen changes of second amount.
       */
        [NonSerialized] public Action<int> OnChange;

        /**
       * Listen for countdown conclusion.
       */
        [NonSerialized] public Action OnDone;

        // Pause state information

        /**
       * `true` whether the game is paused. It's for internal use.
       */
        private bool paused = false;

        /**
       * Stores time stamp when the game was sent to background.
       */
        private DateTime pausedTime;

        /**
       * Serialized value for `pausedTime`.
       */
        private double pausedSeconds;
        /**
       * Count down seconds each time update is mounted.
       */
        protected void Update() {

            // Update runs before any StartCountdown call, so an idle or paused counter must not
            // tick.
            if (!started || paused) {
                return;
            }

            // Seconds are rounded up since startup, so a step counts as soon as real time crosses
            // a whole second.
            currentSeconds = GetSeconds();

            // Handles the case when the count down get no updates due to bad update frame rate,
            // hence it will be aligned to 1 second precision even with several seconds without
            // an update.
            if (previousSeconds < currentSeconds) {
               // A slow frame can span several seconds; subtracting the whole gap keeps the count
               // near real time, e.g. from 5 with a 3-second gap it drops to 2 in one step.
               deltaSeconds = currentSeconds - previousSeconds;
               // Clamping with Min keeps totalSeconds from going below zero when the gap is larger
               // than what remains.
               totalSeconds -=Mathf.Min(totalSeconds, deltaSeconds);
               previousSeconds = currentSeconds;
                
                TriggerChange();

                // Stop before firing done, so handlers run on a reset counter and Update does not
                // fire again.
                if (totalSeconds == 0) {
                    StopCountdown();
                    TriggerDone();
                }
            }
        }

        /**
       * Get actual seconds. Use this method to easily mock seconds configuration.
       */
        protected int GetSeconds() {
            // Actual accuracy is milliseconds, however the follow calculation result in amount
            // of seconds from the application start.
            return Mathf.CeilToInt(Time.realtimeSinceStartup);
        }

        /**
       * Calls event handling easily for test purposes. 
       */
        protected void TriggerChange() {
            if (null != OnChange) {
                OnChange(totalSeconds);
            }
        }

        /**
       * Calls event handling easily for test purposes.
       */
        protected void TriggerDone() {
            if (null != OnDone) {
                OnDone();
            }
        }

        /**
       * Starts countdown.
       */
        public void StartCountdown(int totalSeconds) {
            this.totalSeconds = totalSeconds;
            deltaSeconds = 0;
            previousSeconds = GetSeconds();
            currentSeconds = GetSeconds();
            started = true;

            // Keeps the screen awake while counting; StopCountdown restores the system setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        /**
       * Switch to a fresh new state.
       */
        public void StopCountdown() {
            totalSeconds = 0;
            deltaSeconds = 0;
            previousSeconds = 0;
            currentSeconds = 0;
            started = false;

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        /**
       * Interrupt counter when switched to another application when `OnApplicationPause()` is
       * fired.
       */
        public void OnApplicationPause(bool isPaused) {
            if (isPaused) {
                pausedTime = DateTime.Now;
            } else if (started && paused) {
                // Wall clock time spent in the background is subtracted here, since the counter is
                // paused while the app is away; a resume with no running countdown or no pause
                // before it has nothing to subtract.
                pausedSeconds = (DateTime.Now - pausedTime).TotalSeconds;

                // Rounded up, so even a short pause takes one second off.
                deltaSeconds = Mathf.CeilToInt((float)pausedSeconds);
                totalSeconds -= Mathf.Min(totalSeconds, deltaSeconds);
                // Rebasing both values stops the next Update from counting the pause again.
                previousSeconds = GetSeconds();
                currentSeconds = GetSeconds();

                TriggerChange();
            }

            // Set last so the resume branch above runs while paused is still true.
            paused = isPaused;
        }
    }
}
