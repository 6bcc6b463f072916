using UnityEngine;

namespace NordaVel.Customizations {
    [System.Serializable]
    public class Skin {
        public uint decal;
        public uint[] colors;
        public uint addon;

        public Skin(uint decal, uint[] colors, uint addon) {
            this.decal = decal;
            this.colors = colors;
            this.addon = addon;
        }
    }
}
