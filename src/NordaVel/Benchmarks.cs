/*
 * Holds saved benchmark results: the measured frame rate, the chosen graphics preset and a
 * first-race figure. Each starts at a value its matching check reports as not done; a number of
 * zero or less counts as unmeasured. It is saved under the id "benchmarks".
 */
using NordaVel.Engine;
using System;
using UnityEngine;
using Tracking;

namespace NordaVel
{
    [Serializable]
    public class Benchmarks : ISaveable
    {
        public Int32 performance;
        public GraphicsPreset preset;
        public Int32 firstRace;
        public Boolean firstRaceFinished;

        public Benchmarks() : base()
        {
            this.performance = 0;
            this.preset = GraphicsPreset.None;
            this.firstRace = 0;
            this.firstRaceFinished = false;
        }

        public Boolean IsPerformanceMeasured()
        {
            return 0 < this.performance;
        }

        public Boolean IsPresetChosen()
        {
            return this.preset != GraphicsPreset.None;
        }

        public Boolean IsFirstRaceMeasured()
        {
            return 0 < this.firstRace;
        }

        public String GetObjectId()
        {
            return "benchmarks";
        }
    }
}
