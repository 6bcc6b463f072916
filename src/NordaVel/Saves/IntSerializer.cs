namespace NordaVel.Saves
{
    /// <summary>
    /// Four bytes little endian, the same layout as UIntSerializer.
    /// </summary>
    public class IntSerializer
    {
        private UIntSerializer uints = new UIntSerializer();

        public IntSerializer()
        {
        }

        public byte[] serialize(int data)
        {
            return this.uints.serialize((uint) data);
        }

        public int deserialize(byte[] stream, uint offset = 0)
        {
            return (int) this.uints.deserialize(stream, offset);
        }
    }
}
