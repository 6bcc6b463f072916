/*
 * Serializable refuel reply: a nested signed-byte fuel amount and a ushort free_fuel_after.
 */
using System;

namespace NordaVel
{
    [Serializable]
    public class RefuelResponseData
    {
        [Serializable]
        public class FuelAmount
        {
            public sbyte amount;
        }

        public FuelAmount fuel;
        public ushort free_fuel_after;
    }
}
