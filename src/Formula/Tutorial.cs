/*
 * Keeps completed tutorial steps as bits in one integer. Each step owns a power of two and a set
 * bit means done: the query methods test a bit, and the Completed methods set it. Bits are only
 * ever added, never cleared.
 */
using System;

namespace Formula
{
    [Serializable]
    public class Tutorial
    {
        /// <summary>
        /// These are distinct powers of two, so flags 5 means firstLap (1) and customization (4)
        /// are done while falseStart (2) is not.
        /// </summary>
        private const int firstLap = 1, falseStart = 2, customization = 4, fuelPopup = 8, trophiesPositions = 16, leaderboard = 32;

        private int flags;

        public Tutorial(int flags)
        {
            this.flags = flags;
        }

        private bool Is(int step) { return (flags & step) != 0; }
        private void Complete(int step) { flags |= step; }

        public bool FirstLap() { return Is(firstLap); }
        public void FirstLapCompleted() { Complete(firstLap); }
        public bool FalseStart() { return Is(falseStart); }
        public void FalseStartCompleted() { Complete(falseStart); }
        public bool Customization() { return Is(customization); }
        public void CustomizationCompleted() { Complete(customization); }
        public bool FuelPopup() { return Is(fuelPopup); }
        public void FuelPopupCompleted() { Complete(fuelPopup); }
        public bool TrophiesPositions() { return Is(trophiesPositions); }
        public void TrophiesPositionsCompleted() { Complete(trophiesPositions); }
        public bool Leaderboard() { return Is(leaderboard); }
        public void LeaderboardCompleted() { Complete(leaderboard); }

        /// <summary>
        /// This is a bitwise union: merging flags 5 with 2 gives 7, so a step done in either copy
        /// counts as done.
        /// </summary>
        public void merge(Tutorial other)
        {
            flags |= other.flags;
        }
    }
}
