/*
 * An asset for one colour with several pricings, one per part and dye type. Each lookup builds a
 * new Dye from this asset's name, colour and order, plus the id, price and unlock flag of the
 * matching pricing. Callers therefore get independent copies on every call.
 */
using UnityEngine;

namespace NordaVel.Customizations {
    [CreateAssetMenu]
    public class DyeDefinition: ScriptableObject {
        public Color color;
        public int order;
        [SerializeField] private DyePricing[] pricings;

        /// <summary>
        /// The first pricing with the id wins, and null is returned when none matches.
        /// </summary>
        public Dye GetDyeById(uint id) {
            for(int i = 0; i < pricings.Length; i += 1) {
                if(pricings[i].id == id) {
                    return new Dye(
                        pricings[i].id,
                        name,
                        color,
                        pricings[i].price,
                        order,
                        pricings[i].unlocked
                    );
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a Dye and discards it, just to test for a match.
        /// </summary>
        public bool HasDyeWithId(uint id) {
            return GetDyeById(id) != null;
        }

        /// <summary>
        /// Returns a fresh Dye for the first pricing whose part and type both match, or null.
        /// </summary>
        public Dye GetDye(Parts part, DyeTypes type) {
            for(int i = 0; i < pricings.Length; i += 1) {
                if(pricings[i].Matches(part, type)) {
                    return new Dye(
                        pricings[i].id,
                        name,
                        color,
                        pricings[i].price,
                        order,
                        pricings[i].unlocked
                    );
                }
            }
            return null;
        }

        public bool HasDye(Parts part, DyeTypes type) {
            return GetDye(part, type) != null;
        }

        /// <summary>
        /// Returns the internal array itself, so changes made by a caller alter this asset's
        /// pricings.
        /// </summary>
        public DyePricing[] GetPricings() {
            return pricings;
        }
    }
}
