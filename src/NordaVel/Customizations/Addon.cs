/*
 * Asset for a purchasable addon: id, the part it fits, and a price that GetPrice wraps in a
 * TrackPrice.
 */
using UnityEngine;

namespace NordaVel.Customizations {
    [CreateAssetMenu]
    public class Addon: ScriptableObject {
        public uint id;
        public Parts part;
        public uint price;

        public TrackPrice GetPrice() {
            return new TrackPrice(price);
        }
    }
}
