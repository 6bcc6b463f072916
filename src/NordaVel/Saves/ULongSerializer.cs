/*
 * Converts a ulong to eight little-endian bytes and back, least significant byte first. This is
 * the form StatisticSerializer uses for gap times in milliseconds.
 */
namespace NordaVel.Saves {
    /**
   * Serializes and deserializes ULong values.
   */
    public class ULongSerializer {
        public ULongSerializer() {}

        /**
       * Performs serialization.
       */
        public byte[] serialize(ulong data) {
            // Each byte is the value shifted right by a multiple of 8 and masked to its low 8
            // bits; 1000 becomes {232, 3, 0, 0, 0, 0, 0, 0}.
            return new byte[] {
                (byte)((data >> 0) & 0xFF),
                (byte)((data >> 8) & 0xFF),
                (byte)((data >> 16) & 0xFF),
                (byte)((data >> 24) & 0xFF),
                (byte)((data >> 32) & 0xFF),
                (byte)((data >> 40) & 0xFF),
                (byte)((data >> 48) & 0xFF),
                (byte)((data >> 56) & 0xFF),
            };
        }

        /**
       * Performs deserialization.
       */
        public ulong deserialize(byte[] stream, uint offset = 0) {
            ulong bytes = 0;
            // Starting from the last byte and shifting left before each OR restores the original
            // value; eight bytes must exist from offset.
            bytes = (bytes << 8) | stream[offset + 7];
            bytes = (bytes << 8) | stream[offset + 6];
            bytes = (bytes << 8) | stream[offset + 5];
            bytes = (bytes << 8) | stream[offset + 4];
            bytes = (bytes << 8) | stream[offset + 3];
            bytes = (bytes << 8) | stream[offset + 2];
            bytes = (bytes << 8) | stream[offset + 1];
            bytes = (bytes << 8) | stream[offset + 0];
            return bytes;
        }
    }
}
