using System;
using System.Collections.Generic;
using System.Linq;

namespace NordaVel.Saves {
    /**
   * Serializes and deserializes managed statistics to low-level values. Serialization support two
   * additional features:
   * 
   * 1. Versioning.
   *    To support possible changes in lower-level system the serialization result starts with 1 byte
   *    that indicates an actual serialization version to use for deserialization. This class would
   *    differentiate actual deserialization implementation. 
   *  
   * 2. Track ID instead of track name.
   *    Instead of using track name that could be changed in future development the track name is
   *    mapped to track ID in addition to serialization version byte. 
   */
    public class StatisticSerializer {

        /**
       * Ordered and non-changeable collection of tracks.
       */
        private List<TrackData> tracks;

        /**
       * Format value count to a track time.
       */
        private static Func<float, TrackTime> formatting = (seconds) => {
            return new TrackTime(seconds);
        };

        /**
       * Format time to milliseconds for serialization.
       */
        private static Func<TrackTime, ulong> asMs = (time) => {
            return (ulong)time.ToMilliseconds();
        };

        /**
       * Set of serializers reused whenever needed.
       */
        private ByteSerializer bytes = new ByteSerializer();
        private UShortSerializer ushorts = new UShortSerializer();
        private ULongSerializer ulongs = new ULongSerializer();

        /// <summary>
        /// The list order and ids must stay the same across builds, or saved ids map to the wrong
        /// scene.
        /// </summary>
        public StatisticSerializer(List<TrackData> tracks) {
            this.tracks = tracks;
        }

        /**
       * Convert the management data to serialization structure. The biggest difference is that the
       * track name is converted to a track ID. 
       */
        public TrackStatisticsItem convertToItem(Statistic stat) {
            // Convert.ToUInt16 rounds and throws OverflowException outside 0..65535, so a start
            // reaction above about 65.5 seconds fails here.
            return new TrackStatisticsItem() {
                id = GetTrackId(stat.GetRoundId()),
                topSpeed = Convert.ToUInt16(stat.TopSpeed),
                startReaction = Convert.ToUInt16(stat.StartReaction * 1000),
                gapTimes = (
                    from x in stat.GapTimes.Values
                    select formatting(x) into time
                    select asMs(time)
                ).ToArray()
            };
        }

        /**
       * Performs conversion in the other way round.
       */
        public Statistic convertToStatistic(TrackStatisticsItem item) {
            var stat = new Statistic(GetTrackScene(item.id));
            stat.TopSpeed = Convert.ToSingle(item.topSpeed);
            // Start reaction is stored in whole milliseconds; 0.2345 s becomes 235 and reads back
            // as 0.235 s.
            stat.StartReaction = item.startReaction / 1000f;

            for (var i = 0; i < item.gapTimes.Length; i++) {
                var time = TrackTime.createFromMilliseconds((long)item.gapTimes[i]);
                // Positions are rebuilt as index + 1, so the first stored gap time becomes
                // position 1.
                stat.SetGapTime(i + 1, time.seconds);
            }

            return stat;
        }

        /**
       * Performs serialization. Serialized stream consists of:
       * - 1st byte is track ID
       * - 2nd and 3rd byte is storage for rounded top speed
       * - 4th and 5th byte is storage for rounded start reaction
       * - 6th byte is storage for count of gap times
       * - 7th through the last is storage for gap times
       */
        public Byte[] serialize(TrackStatisticsItem item) {
            // Size is 6 header bytes plus 8 per gap time; two gap times give 6 + 16 = 22 bytes.
            // The serialized stream holds no version byte.
            Byte[] stream = new Byte[6 + 8 * item.gapTimes.Length];
            uint pointer = 0;

            // Fields are written in a fixed order that deserialize reads back; changing the order
            // or the widths breaks every existing save.
            Array.Copy(bytes.serialize(item.id), 0, stream, pointer, 1);
            pointer += 1;
            Array.Copy(ushorts.serialize(item.topSpeed), 0, stream, pointer, 2);
            pointer += 2;
            Array.Copy(ushorts.serialize(item.startReaction), 0, stream, pointer, 2);
            pointer += 2;
            // The count is cast to a byte, so more than 255 gap times would wrap the count while
            // still writing every entry.
            Array.Copy(bytes.serialize((byte)item.gapTimes.Length), 0, stream, pointer, 1);
            pointer += 1;

            for (var i = 0; i < item.gapTimes.Length; i++) {
                Array.Copy(ulongs.serialize(item.gapTimes[i]), 0, stream, pointer, 8);
                pointer += 8;
            }

            return stream;
        }

        /**
       * Performs deserialization.
       */
        public TrackStatisticsItem deserialize(Byte[] stream, uint pointer = 0) {
            TrackStatisticsItem item = new TrackStatisticsItem();

            item.id = bytes.deserialize(stream, pointer);
            pointer += 1;
            item.topSpeed = ushorts.deserialize(stream, pointer);
            pointer += 2;
            item.startReaction = ushorts.deserialize(stream, pointer);
            pointer += 2;

            byte gapTimesCount = bytes.deserialize(stream, pointer);
            pointer += 1;

            // A zero count gives an empty array, so an item is then only 6 bytes long.
            item.gapTimes = new ulong[gapTimesCount];

            for (var i = 0; i < gapTimesCount; i++) {
                item.gapTimes[i] = ulongs.deserialize(stream, pointer);
                pointer += 8;
            }

            return item;
        }

        /**
       * Get numeric representation of given scene name.
       */
        protected byte GetTrackId(string scene) {
            for (var i = 0; i < tracks.Count; i++) {
                if (tracks[i].scene == scene) {
                    return (byte)tracks[i].id;
                }
            }

            throw new Exception(String.Format("Unknown track {0}", scene));
        }

        /**
       * Get scene for given track ID.
       */
        protected string GetTrackScene(byte id) {
            for (var i = 0; i < tracks.Count; i++) {
                if (tracks[i].id == id) {
                    return tracks[i].scene;
                }
            }

            throw new Exception(String.Format("Unknown track {0}", id));
        }
    }
}
