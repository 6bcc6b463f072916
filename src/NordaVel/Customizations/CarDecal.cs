/*
 * Decal asset with an id, target part, shader, price and colour count. The colour count is
 * serialized privately and read through GetColorsCount.
 */
using UnityEngine;

namespace NordaVel.Customizations {
    [CreateAssetMenu]
    public class CarDecal: ScriptableObject {
        public uint id;
        public Parts part;
        public Shader shader;
        public uint price;
        [SerializeField] private byte colorsCount;

        public uint GetId() {
            return id;
        }

        public Shader GetShader() {
            return shader;
        }

        /// <summary>
        /// Counts the main colour too: 2 = R, 3 = RG, 4 = RGB.
        /// </summary>
        public byte GetColorsCount() {
            return colorsCount;
        }

        /// <summary>
        /// Builds a new TrackPrice from the stored price on every call.
        /// </summary>
        public TrackPrice GetPrice() {
            return new TrackPrice(price);
        }
    }
}
