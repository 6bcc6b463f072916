using System;
using System.Collections.Generic;

namespace NordaVel.Saves {
    /**
   * Serializes and deserializes file sections. The file consists of following bytes:
   * - 1st: 1st section association (SaveFileSectionId.TrackStatistics)
   * - 2cd: Number of following statistics
   * - 3rd: 1st track statistics item
   * ...
   * 
   * The format of track statistics items is fully defined by StatisticSerializer.
   */
    public class TracksSectionSerializer {
        private StatisticSerializer serializer;
        private ByteSerializer bytes = new ByteSerializer();

        public TracksSectionSerializer(StatisticSerializer serializer) {
            this.serializer = serializer;
        }

        /// <summary>
        /// Layout is section id byte, item count byte, then each item back to back; more than 255
        /// stats wrap the count byte.
        /// </summary>
        public Byte[] serialize(Statistic[] stats) {
            List<Byte> stream = new List<Byte>();
            stream.Add((byte)SaveFileSectionId.TrackStatistics);
            stream.Add((byte)stats.Length);

            for (var i = 0; i < stats.Length; i++) {
                Byte[] trackStats = serializer.serialize(serializer.convertToItem(stats[i]));
                stream.AddRange(trackStats);
            }

            return stream.ToArray();
        }

        /// <summary>
        /// Throws when the first byte is not the track statistics id.
        /// </summary>
        public Statistic[] deserialize(Byte[] stream, uint pointer = 0) {
            SaveFileSectionId sectionKind = (SaveFileSectionId)bytes.deserialize(
                stream,
                pointer
            );
            pointer += 1;

            if (sectionKind != SaveFileSectionId.TrackStatistics) {
                throw new Exception("Wrong ID for track statistics section");
            }

            List<Statistic> stats = new List<Statistic>();
            Byte statCount = bytes.deserialize(stream, pointer);
            pointer += 1;

            for (var i = 0; i < statCount; i++) {
                var item = serializer.deserialize(stream, pointer);
                stats.Add(serializer.convertToStatistic(item));
                // Items have no length prefix, so the offset must be recomputed from the gap count
                // just read; this must match the 6 + 8 * n layout of StatisticSerializer.
                pointer += 6 + 8 * (uint)item.gapTimes.Length;
            }

            return stats.ToArray();
        }
    }
}
