/*
 * Asset describing a customisable part: its type, icon, colour slots and decal colour button
 * slots.
 */
using UnityEngine;

namespace NordaVel.Customizations {
    [CreateAssetMenu]
    public class Part: ScriptableObject {
        public Parts type;
        public Sprite sprite;
        public CarColors[] colors;
        public CarColors[] decalColorButtons;
    }
}
