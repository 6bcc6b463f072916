/*
 * Wraps an array of Statistic objects. FromLocalFiles fills it from GameSettings in track list
 * order. GetStatistic finds an entry by scanning for a matching round id.
 */
using System.Collections.Generic;

namespace NordaVel.Saves
{
    /// <summary>
    /// The player's per-track statistics, as kept in the cloud save.
    /// </summary>
    public class SaveFile
    {
        private Statistic[] statistics;

        public SaveFile(Statistic[] statistics)
        {
            // The array reference is kept as given, and GetStatistics returns that same array, so
            // changes made through either are shared.
            this.statistics = statistics;
        }

        public static SaveFile FromLocalFiles(List<TrackData> tracks)
        {
            Statistic[] statistics = new Statistic[tracks.Count];
            for (int i = 0; i < tracks.Count; i++)
            {
                // Index i of the result matches index i of the track list; an empty list yields an
                // empty file.
                statistics[i] = GameSettings.settings.getTrackStatistic(tracks[i].scene);
            }
            return new SaveFile(statistics);
        }

        public Statistic[] GetStatistics()
        {
            return this.statistics;
        }

        public Statistic GetStatistic(string trackScene)
        {
            foreach (Statistic statistic in this.statistics)
            {
                // Compares each statistic's round id with the track scene name; the first match
                // wins.
                if (statistic.GetRoundId() == trackScene)
                {
                    return statistic;
                }
            }
            // No match, including on an empty file, yields null rather than an exception.
            return null;
        }
    }
}
