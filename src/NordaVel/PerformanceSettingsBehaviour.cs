/*
 * Picks a graphics preset from the measured frame rate stored in GameSettings, saves the choice,
 * and reports completion through OnClose. Awake restores saved benchmark results. ShowPopup
 * compares performanceFps with the two serialized thresholds, then applies and stores the matching
 * options. It then clears performanceFps, so IsReady stays false until a new measurement is
 * written. Only the low preset waits for the popup; the popup's OnClose is forwarded while this
 * component is enabled.
 */
using System;
using UnityEngine;

namespace NordaVel
{
    public class PerformanceSettingsBehaviour : Engine.BaseBehaviour 
    {
        [SerializeField]
        private int defaultSettingsFps;
        [SerializeField]
        private int highSettingsFps;
        [SerializeField]
        private InitializedSettingsPopup popup;

        private Benchmarks results;

        /// <summary>
        /// Called when performance has ended
        /// </summary>
        public Action OnClose;

        protected override void CheckDependencies()
        {
            base.CheckDependencies();

            IsAssigned(popup);
        }

        protected void OnEnable()
        {
            // Removed again in OnDisable, so a disabled component does not react to the popup
            // closing.
            popup.OnClose += PopupClosed;
        }

        protected void OnDisable()
        {
            popup.OnClose -= PopupClosed;
        }

        protected override void Awake()
        {
            results = new Benchmarks();
            // A fresh instance is passed in, and a null result keeps it, so results is never null
            // after Awake.
            Benchmarks persistent = GameSettings.settings.loadFromJson<Benchmarks>(results);
            if (null != persistent)
            {
                results = persistent;
            }
            base.Awake();
        }

        protected void PopupClosed()
        {
            if (null != OnClose)
            {
                OnClose();
            }
        }

        /// <summary>
        /// Is the performance FPS > 0?
        /// </summary>
        /// <returns><c>true</c>, if ready, <c>false</c> otherwise.</returns>
        public bool IsReady()
        {
            return 0 < GameSettings.settings.performanceFps;
        }

        /// <summary>
        /// Execute the performance again.
        /// </summary>
        public void ShowPopup()
        {
            InitializeSettings();
        }

        /// <summary>
        /// Initializes the settings by benchmark results
        /// </summary>
        protected void InitializeSettings()
        {
            // Checked highest first, each bound inclusive: with highSettingsFps 50 and
            // defaultSettingsFps 30, 50 gives High, 40 gives Medium and 29 gives Low.
            if (highSettingsFps <= GameSettings.settings.performanceFps)
            {
                results.preset = GraphicsPreset.High;
                // For High and Medium, OnClose listeners run at once, before the options are
                // applied and saved below.
                GameSettings.settings.Options = GameOptions.HighSettings();

                // Close
                PopupClosed();
            }
            else if (defaultSettingsFps <= GameSettings.settings.performanceFps)
            {
                results.preset = GraphicsPreset.Medium;
                GameSettings.settings.Options = GameOptions.Defaults();

                // Close
                PopupClosed();
            }
            else
            {
                results.preset = GraphicsPreset.Low;
                GameSettings.settings.Options = GameOptions.LowSettings();

                // Open Popup
                popup.SetMessage("low");
                popup.Open();
            }

            // Save
            GameSettings.settings.ApplyOptions();
            GameSettings.settings.save(GameSettings.settings.Options);

            GameSettings.settings.saveAsJson(results);
            // Zero makes IsReady false, so a new frame rate must be stored before results count as
            // ready again.
            GameSettings.settings.performanceFps = 0;
        }
    }
}
