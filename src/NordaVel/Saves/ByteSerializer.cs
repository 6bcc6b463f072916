/*
 * Wraps one byte in a one-element array and reads a byte back at an offset.
 */
namespace NordaVel.Saves
{
    public class ByteSerializer
    {
        public byte[] serialize(byte data)
        {
            return new byte[] {data};
        }

        public byte deserialize(byte[] stream, uint offset = 0)
        {
            return stream[offset];
        }
    }
}
