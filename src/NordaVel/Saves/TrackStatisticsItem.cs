/*
 * Holds one track's statistics as the fixed-width integers StatisticSerializer writes; ToString
 * shows only the track id.
 */
namespace NordaVel.Saves {
    /**
   * Serializeable management counterpart to Statistic.
   */
    public class TrackStatisticsItem {

        public byte id;

        public ushort topSpeed;

        public ushort startReaction;

        public ulong[] gapTimes;

        public override string ToString() {
            return id.ToString();
        }
    }
}
