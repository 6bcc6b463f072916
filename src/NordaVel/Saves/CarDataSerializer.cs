/*
 * Packs one car sample (a race time plus position and rotation) into a fixed 32-byte block of
 * eight 4-byte floats, and reads such a block back. The float serializer is built with true, so it
 * never reverses the bytes and they stay in BitConverter's platform order. The collection
 * serializer depends on the fixed 32-byte size to step from one record to the next.
 */
using System;

namespace NordaVel.Saves
{
    /// <summary>
    ///     Single CarData serializer to and from binary array. 32 bytes are being used
    /// </summary>
    public class CarDataSerializer
    {
        private FloatSerializer floats = new FloatSerializer(true);

        /// <summary>
        ///     Serialize single CarData item with each number as floating value
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] serialize(CarData data)
        {
            // Eight fields of four bytes each fill the array exactly: raceTime at 0, position x, y
            // and z at 4 to 12, and rotation x, y, z and w at 16 to 28.
            byte[] result = new byte[32];
            uint pointer = 0;
            //copy fields
            Array.Copy(this.floats.serialize(data.raceTime), 0, result, pointer, 4);
            pointer += 4;
            Array.Copy(this.floats.serialize(data.position.x), 0, result, pointer, 4);
            pointer += 4;
            Array.Copy(this.floats.serialize(data.position.y), 0, result, pointer, 4);
            pointer += 4;
            Array.Copy(this.floats.serialize(data.position.z), 0, result, pointer, 4);
            pointer += 4;
            Array.Copy(this.floats.serialize(data.rotation.x), 0, result, pointer, 4);
            pointer += 4;
            Array.Copy(this.floats.serialize(data.rotation.y), 0, result, pointer, 4);
            pointer += 4;
            Array.Copy(this.floats.serialize(data.rotation.z), 0, result, pointer, 4);
            pointer += 4;
            Array.Copy(this.floats.serialize(data.rotation.w), 0, result, pointer, 4);
            pointer += 4;
            return result;
        }

        /// <summary>
        ///     Parse single CarData item from binary array. It takes 32 items from stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="pointer"></param>
        /// <returns></returns>
        public CarData deserialize(byte[] stream, uint pointer = 0)
        {
            CarData data = new CarData()
                {
                    position = new CarPosition(),
                    rotation = new CarRotation()
                };
            // Fields are read in the same order they are written. The pointer is a local copy, so
            // the caller must advance its own offset by 32. If fewer than 32 bytes are left past
            // the pointer, the copy inside the float reader throws.
            data.raceTime = this.floats.deserialize(stream, pointer);
            pointer += 4;
            data.position.x = this.floats.deserialize(stream, pointer);
            pointer += 4;
            data.position.y = this.floats.deserialize(stream, pointer);
            pointer += 4;
            data.position.z = this.floats.deserialize(stream, pointer);
            pointer += 4;
            data.rotation.x = this.floats.deserialize(stream, pointer);
            pointer += 4;
            data.rotation.y = this.floats.deserialize(stream, pointer);
            pointer += 4;
            data.rotation.z = this.floats.deserialize(stream, pointer);
            pointer += 4;
            data.rotation.w = this.floats.deserialize(stream, pointer);
            pointer += 4;
            return data;
        }
    }
}
