/*
 * Price and unlock state of one dye id for a given part and dye type. Matches requires both the
 * part and the type to be equal.
 */
using System;

namespace NordaVel.Customizations {
    [Serializable]
    public class DyePricing {
        public uint id;
        public Parts part;
        public DyeTypes type;
        public uint price;
        public bool unlocked;

        public bool Matches(Parts part, DyeTypes type) {
            return this.part == part && this.type == type;
        }
    }
}
