using System;

namespace NordaVel.Saves
{
    /// <summary>
    ///     Serialization of CarData collection into binary array of bytes.
    ///     Collection is being stored as StartPosition and rest of frames
    ///     separatelly to the storage as they differ with 2 bytes in this
    ///     implementation.
    /// </summary>
    public class CarDataCollectionSerializer
    {
        private CarDataSerializer items = new CarDataSerializer();
        private IntSerializer ints = new IntSerializer();

        /// <summary>
        ///     Serialize whole data collection into single array.
        ///     Due storage optimization, StartPosition has to be transfered
        ///     to another program section and store afterwards on different
        ///     position.
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        public byte[] serialize(CarDataCollection collection)
        {
            // This must match the 32 bytes written by CarDataSerializer.
            int elementSize = 32;
            int length = collection.GetLength();
            //          charStartPos +  amount  + items
            byte[] result = new byte[4 + (length + 1) * elementSize];
            uint pointer = 0;
            Array.Copy(this.items.serialize(collection.StartPosition), 0, result, pointer, elementSize);
            pointer += (uint) elementSize;
            Array.Copy(this.ints.serialize(length), 0, result, pointer, 4);
            pointer += 4;
            // This rewinds the collection's cursor, so serializing moves the collection's read
            // position to the end.
            collection.ResetIndex();
            for (int i = 0; i < length; i++)
            {
                Array.Copy(this.items.serialize(collection.GetActualData()), 0, result, pointer, elementSize);
                collection.ShiftToNext();
                pointer += (uint) elementSize;
            }
            return result;
        }

        /// <summary>
        ///     Read serialized stream of data and parse them into
        ///     CarDataCollection
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="pointer"></param>
        /// <returns></returns>
        public CarDataCollection deserialize(byte[] stream, uint pointer = 0)
        {
            // The read order must mirror serialize: start position, then the count, then that many
            // 32-byte frames.
            int elementSize = 32;
            CarDataCollection result = new CarDataCollection();
            result.StartPosition = this.items.deserialize(stream, pointer);
            pointer += (uint) elementSize;
            // The stored count drives the loop. A count larger than the data left in the stream
            // makes a copy throw.
            int length = this.ints.deserialize(stream, pointer);
            pointer += 4;
            for (int i = 0; i < length; i++)
            {
                result.AddData(this.items.deserialize(stream, pointer));
                pointer += (uint) elementSize;
            }
            return result;
        }
    }
}
