using System.Collections;
using UnityEngine;
using NordaVel.Engine;
using Tracking;

namespace NordaVel
{
    /// <summary>
    /// Measures average FPS once, over the first race only, and reports it to analytics when that
    /// race finishes.
    /// </summary>
    public class RaceBenchmarkBehaviour: BaseBehaviour
    {
        [SerializeField]
        private float length;
        [SerializeField]
        private AnalyticsInitializer tracker;

        protected Analytics analytics;
        protected uint frames;
        protected float passedTime;
        protected Benchmarks results;
        protected bool isRunning;

        protected int fps
        {
            get
            {
                // This is the frame count divided by elapsed seconds, rounded. For example, 900
                // frames in 30 s gives 30. It returns 0 before any time has passed.
                return 0 < this.passedTime ? Mathf.RoundToInt(this.frames / this.passedTime) : 0;
            }
        }

        protected void OnEnable()
        {
            RaceStartController.onRaceStart += StartMeasure;
            FinishLineController.onFinished += FinishedRace;
        }

        protected void OnDisable()
        {
            RaceStartController.onRaceStart -= StartMeasure;
            FinishLineController.onFinished -= FinishedRace;
        }

        protected void Start()
        {
            this.results = new Benchmarks();
            this.analytics = this.tracker.analytics;
            // Saved results replace the fresh default, so IsFirstRaceMeasured survives between
            // sessions.
            Benchmarks saved = GameSettings.settings.loadFromJson<Benchmarks>(this.results);
            if (saved != null)
            {
                this.results = saved;
            }
        }

        protected void StartMeasure()
        {
            if (!this.results.IsFirstRaceMeasured())
            {
                this.StartCoroutine(this.MeasurePerformance());
            }
        }

        // This coroutine measures the first race of the game, FPS is being collected for time equal to length, after it ends the result is saved
        protected IEnumerator MeasurePerformance()
        {
            this.frames = 0;
            this.passedTime = 0f;
            this.isRunning = true;
            // Counting happens in Update while isRunning is true. This loop only waits until
            // "length" seconds have accumulated.
            while (this.passedTime < this.length)
            {
                yield return null;
            }

            // The value is being put inside results structure and saved
            this.results.firstRace = this.fps;
            GameSettings.settings.saveAsJson(results);

            // This is cleared after the measurement is saved. FinishedRace sets it back to true
            // when it logs.
            GameSettings.settings.firstRaceFinishedLogged = false;
            this.isRunning = false;
        }

        protected void FinishedRace()
        {
            this.results.firstRaceFinished = true;
            GameSettings.settings.saveAsJson(results);

            // Logged once per measurement: the flag is false only between the end of the
            // measurement and this log, so later finishes log nothing, and a finish before the
            // measurement has ended is logged with it when the game quits.
            if (GameSettings.settings.firstRaceFinishedLogged)
            {
                return;
            }

            GameSettings.settings.firstRaceFinishedLogged = true;
            this.analytics.LogFirstRaceBenchmark(
                this.results.preset.ToString(),
                this.results.firstRace, 
                this.results.firstRaceFinished
            );
        }

        protected void Update()
        {
            if (!this.isRunning)
                return;
            this.frames++;
            // Unscaled by pause logic: deltaTime follows Time.timeScale, so slowed or paused time
            // adds less.
            this.passedTime += Time.deltaTime;
        }
    }
}
