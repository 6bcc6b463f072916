/*
 * Measures the average frames per second once, on a run where no performance figure has been saved
 * yet. While a benchmark skybox is rendered, Update counts frames and elapsed time. After length
 * seconds, the rounded average is saved, copied into the game settings and logged to analytics.
 * The skybox and the camera's clear flags are then restored, and clearing the skybox stops the
 * counting.
 */
using NordaVel.Engine;
using System.Collections;
using Tracking;
using UnityEngine;

namespace NordaVel
{
    public class BenchmarkBehaviour : BaseBehaviour
    {
        [SerializeField]
        private Material skybox;
        [SerializeField]
        private Camera mainCamera;
        [SerializeField]
        private float length;

        // Dependencies
        [SerializeField]
        private AnalyticsInitializer tracker;
        protected Analytics analytics;

        protected uint frames;
        protected float passedTime;
        protected Benchmarks results;

        protected int fps
        {
            get
            {
                if ( 0 < passedTime ) {
                    // For example, 300 frames over 5 seconds gives 60. Before any time has passed
                    // it returns 0, which avoids a division by zero.
                    return Mathf.RoundToInt( frames / passedTime );
                } else {
                    return 0;
                }
            }
        }

        public bool IsRunning
        {
            // A set skybox doubles as the running flag, so any other code that sets
            // RenderSettings.skybox also starts frame counting here.
            get { return RenderSettings.skybox != null; }
        }

        protected override void CheckDependencies()
        {
            base.CheckDependencies();

            IsAssigned( this.skybox );
        }

        protected void Start()
        {
            this.results = new Benchmarks();
            this.analytics = this.tracker.analytics;

            var results = GameSettings.settings.loadFromJson<Benchmarks>( this.results );
            if ( results != null ) {
                this.results = results;
            }

            if ( !this.results.IsPerformanceMeasured() ) {
                StartCoroutine( MeasurePerformance() );
            }
        }

        protected IEnumerator MeasurePerformance()
        {
            this.frames = 0;
            this.passedTime = 0;
            RenderSettings.skybox = this.skybox;

            // The previous clear flags are saved so they can be restored after the measurement.
            var flags = this.mainCamera.clearFlags;
            this.mainCamera.clearFlags = CameraClearFlags.Skybox;

            while ( this.passedTime < this.length ) {
                // Wait for next Update event to count frames number.
                yield return null;
            }
            this.results.performance = this.fps;
            GameSettings.settings.saveAsJson( this.results );

            // For Quality Controller skybox doesn't mean anything.
            // Assume that we will need this value at least once.
            GameSettings.settings.performanceFps = this.results.performance;
            analytics.LogBenchmark( "Performance", this.results.performance );

            // Clear scene from the benchmark skybox.
            RenderSettings.skybox = null;
            this.mainCamera.clearFlags = flags;
        }

        protected void Update()
        {
            if ( !this.IsRunning ) {
                return;
            }

            ++this.frames;
            this.passedTime += Time.deltaTime;
        }
    }
}
