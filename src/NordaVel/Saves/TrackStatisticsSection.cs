/*
 * Holds a save file section id, narrowed to a byte, together with its track statistics items.
 * Empty() gives a TrackStatistics section with no items.
 */
using System;

namespace NordaVel.Saves {
    /**
   * Management counterpart of absolute serialized data.
   */
    public class TrackStatisticsSection {
        private byte sectionId;
        private TrackStatisticsItem[] statistics;

        public TrackStatisticsSection(SaveFileSectionId id, TrackStatisticsItem[] statistics) {
            this.sectionId = (byte)id;
            this.statistics = statistics;
        }

        public static TrackStatisticsSection Empty() {
            return new TrackStatisticsSection(
                SaveFileSectionId.TrackStatistics,
                new TrackStatisticsItem[0]
            );
        }

        public override string ToString() {
            // The array is formatted with its own ToString, which for a .NET array gives the type
            // name rather than the items.
            return String.Format("Section {0}: {1}", sectionId, statistics);
        }
    }
}
