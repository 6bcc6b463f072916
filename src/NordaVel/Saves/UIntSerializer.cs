/*
 * Converts a uint to four little-endian bytes and back, least significant byte first; for example,
 * 258 becomes {2, 1, 0, 0}.
 */
namespace NordaVel.Saves {
    /**
   * Serializes and deserializes UInt values.
   */
    public class UIntSerializer {
        public UIntSerializer() {}

        /**
       * Performs serialization.
       */
        public byte[] serialize(uint data) {
            return new byte[] { 
                (byte)((data >> 0) & 0xFF),
                (byte)((data >> 8) & 0xFF),
                (byte)((data >> 16) & 0xFF),
                (byte)((data >> 24) & 0xFF)
            };
        }

        /**
       * Performs deserialization.
       */
        public uint deserialize(byte[] stream, uint offset = 0) {
            uint bytes = 0;
            // Reads the highest byte first and shifts it up, so the four bytes from offset are
            // reassembled in the order serialize wrote them. Fewer than four bytes past offset
            // makes the indexing throw.
            bytes = (bytes << 8) | stream[offset + 3];
            bytes = (bytes << 8) | stream[offset + 2];
            bytes = (bytes << 8) | stream[offset + 1];
            bytes = (bytes << 8) | stream[offset + 0];
            return bytes;
        }
    }
}
