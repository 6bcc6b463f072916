/*
 * Converts a ushort to two little-endian bytes and back; for example, 300 becomes {44, 1}, since
 * 300 is 1 × 256 + 44.
 */
namespace NordaVel.Saves {
    /**
   * Serializes and deserializes UShort values.
   */
    public class UShortSerializer {
        public UShortSerializer() {}

        /**
       * Performs serialization.
       */
        public byte[] serialize(ushort data) {
            return new byte[] {
                (byte)((data >> 0) & 0xFF),
                (byte)((data >> 8) & 0xFF)
            };
        }

        /**
       * Performs deserialization.
       */
        public ushort deserialize(byte[] stream, uint offset = 0) {
            ushort bytes = 0;
            // The shift and OR produce an int, so each step casts back to ushort.
            bytes = (ushort)((bytes << 8) | stream[offset + 1]);
            bytes = (ushort)((bytes << 8) | stream[offset + 0]);
            return bytes;
        }
    }
}
