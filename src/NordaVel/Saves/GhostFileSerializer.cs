using System;
using K4os.Compression.LZ4;

namespace NordaVel.Saves
{
    /// <summary>
    ///     Ghost file = 4 magic bytes "GHST", version byte, GhostFileCompression byte, raw length
    ///     (int, little endian), then the CarDataCollectionSerializer bytes, LZ4 compressed or not.
    ///     A bare collection starts with 00 00 00 00, so it is never taken for a ghost file.
    /// </summary>
    public class GhostFileSerializer
    {
        private static readonly byte[] magic = { 0x47, 0x48, 0x53, 0x54 };
        private const byte version = 1;
        private const int headerSize = 10;

        private CarDataCollectionSerializer collections = new CarDataCollectionSerializer();
        private IntSerializer ints = new IntSerializer();

        public static GhostFileSerializer Default()
        {
            return new GhostFileSerializer();
        }

        /// <summary>
        /// Throws CompressionFailedException when LZ4 cannot make the data smaller.
        /// </summary>
        public byte[] serialize(GhostFile file)
        {
            byte[] raw = this.collections.serialize(file.ghost);
            byte[] payload = raw;
            if (file.compression == GhostFileCompression.LZ4)
            {
                payload = new byte[raw.Length];
                int size = LZ4Codec.Encode(raw, 0, raw.Length, payload, 0, payload.Length);
                if (size <= 0 || size >= raw.Length)
                {
                    throw new CompressionFailedException("LZ4 output is not smaller than the ghost");
                }
                Array.Resize(ref payload, size);
            }

            byte[] result = new byte[headerSize + payload.Length];
            Array.Copy(magic, 0, result, 0, magic.Length);
            result[4] = version;
            result[5] = (byte) file.compression;
            Array.Copy(this.ints.serialize(raw.Length), 0, result, 6, 4);
            Array.Copy(payload, 0, result, headerSize, payload.Length);
            return result;
        }

        /// <summary>
        /// Throws FormatException on bytes that are not a ghost file of a known version.
        /// </summary>
        public GhostFile deserialize(byte[] stream)
        {
            if (stream.Length < headerSize || stream[0] != magic[0] || stream[1] != magic[1] ||
                stream[2] != magic[2] || stream[3] != magic[3] || stream[4] != version)
            {
                throw new FormatException("Not a ghost file");
            }

            GhostFileCompression compression = (GhostFileCompression) stream[5];
            int length = this.ints.deserialize(stream, 6);
            int stored = stream.Length - headerSize;
            byte[] raw = new byte[Math.Max(length, 0)];
            if (compression == GhostFileCompression.NoCompression && stored == length)
            {
                Array.Copy(stream, headerSize, raw, 0, length);
            }
            else if (compression != GhostFileCompression.LZ4 ||
                LZ4Codec.Decode(stream, headerSize, stored, raw, 0, raw.Length) != length)
            {
                throw new FormatException("Damaged ghost file");
            }

            return new GhostFile(this.collections.deserialize(raw, 0), compression == GhostFileCompression.LZ4);
        }
    }
}
