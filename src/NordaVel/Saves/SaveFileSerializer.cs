using System;
using System.Collections.Generic;

namespace NordaVel.Saves
{
    /// <summary>
    ///     Save file = sections, each starting with its SaveFileSectionId byte, ended by the
    ///     Terminator byte (or the end of the stream). Only TrackStatistics sections are written.
    /// </summary>
    public class SaveFileSerializer
    {
        private TracksSectionSerializer tracks;
        private ByteSerializer bytes = new ByteSerializer();

        public SaveFileSerializer(TracksSectionSerializer tracks)
        {
            this.tracks = tracks;
        }

        public static SaveFileSerializer Default(List<TrackData> tracks)
        {
            return new SaveFileSerializer(new TracksSectionSerializer(new StatisticSerializer(tracks)));
        }

        public byte[] serialize(SaveFile file)
        {
            List<byte> stream = new List<byte>(this.tracks.serialize(file.GetStatistics()));
            stream.AddRange(this.bytes.serialize((byte) SaveFileSectionId.Terminator));
            return stream.ToArray();
        }

        /// <summary>
        /// Throws on a section kind this serializer does not read.
        /// </summary>
        public SaveFile deserialize(byte[] stream, uint pointer = 0)
        {
            List<Statistic> statistics = new List<Statistic>();
            while (pointer < stream.Length)
            {
                SaveFileSectionId id = (SaveFileSectionId) this.bytes.deserialize(stream, pointer);
                if (id == SaveFileSectionId.Terminator)
                {
                    break;
                }
                if (id != SaveFileSectionId.TrackStatistics)
                {
                    throw new Exception("Unsupported save file section " + id);
                }
                statistics.AddRange(this.tracks.deserialize(stream, pointer));
                pointer += this.TracksSectionLength(stream, pointer);
            }
            return new SaveFile(statistics.ToArray());
        }

        /// <summary>
        /// TracksSectionSerializer does not report its length: 2 + sum of (6 + 8 * gap count).
        /// </summary>
        private uint TracksSectionLength(byte[] stream, uint pointer)
        {
            uint length = 2;
            byte count = this.bytes.deserialize(stream, pointer + 1);
            for (int i = 0; i < count; i++)
            {
                length += 6 + 8 * (uint) this.bytes.deserialize(stream, pointer + length + 5);
            }
            return length;
        }
    }
}
