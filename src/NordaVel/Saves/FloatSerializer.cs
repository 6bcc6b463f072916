using System;

namespace NordaVel.Saves
{
    public class FloatSerializer
    {
        /// <summary>
        /// The bytes are reversed from BitConverter's native order only when this is false. The
        /// constructor default is true regardless of the platform.
        /// </summary>
        private bool isLittleEndian;

        /// <summary>
        ///     isLittleEndian
        /// </summary>
        /// <param name="isLittleEndian"></param>
        public FloatSerializer(bool isLittleEndian = true)
        {
            this.isLittleEndian = isLittleEndian;
        }

        /// <summary>
        ///     Create serializer with system setting
        /// </summary>
        /// <returns>Float serializer with system settings</returns>
        public static FloatSerializer Default()
        {
            // Uses the machine's byte order, so the output is never reversed.
            return new FloatSerializer(BitConverter.IsLittleEndian);
        }

        /// <summary>
        ///     Serialize system float into byte array
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] serialize(float data)
        {
            byte[] result = BitConverter.GetBytes(data);
            if (!this.isLittleEndian)
                Array.Reverse(result);
            return result;
        }

        /// <summary>
        ///     Deserialize byte array into system float
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public float deserialize(byte[] stream, uint offset = 0)
        {
            byte[] raw = new byte[4]; // allocation only for float by definition
            // This copies exactly 4 bytes. Fewer than 4 left after the offset makes Array.Copy
            // throw.
            Array.Copy(stream, offset, raw, 0, 4);
            if (!this.isLittleEndian)
                Array.Reverse(raw);
            return BitConverter.ToSingle(raw, 0);
        }
    }
}
