/*
 * Holds the skin being edited: one decal, a main colour, one extra colour for each decal colour
 * beyond the first, and an addon. Slots are addressed by CarColors. Main maps to mainColor, and
 * any other value v maps to decalColors[(int)v - 1]. GetColors and GetSkin flatten this layout
 * into arrays with the main entry at index 0, so colours and ids come out in matching order.
 */
using System;
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class FormulaSkin: BaseBehaviour {
        [SerializeField] private CarDecal decal;
        [SerializeField] private Dye mainColor;
        [SerializeField] private Dye[] decalColors;
        [SerializeField] private Addon addon;
        public Texture2D decalTexture;
        public Texture2D addonTexture;

        public Shader shader {
            get {
                return decal.shader;
            }
        }

        public Color[] colors {
            get {
                return GetColors();
            }
        }

        public CarDecal GetDecal() {
            return decal;
        }

        public void SetDecal(CarDecal decal) {
            // Counts exclude the main colour, since decalColors holds only the extra slots.
            // Example: a decal with 3 colours needs 2 slots.
            int oldCount = this.decal == null ? 0 : this.decal.GetColorsCount() - 1;
            int newCount = decal.GetColorsCount() - 1;
            this.decal   = decal;
            // Array.Resize keeps existing entries up to the new length. Shrinking drops trailing
            // colours, and growing adds null slots that the loop below fills.
            Array.Resize(ref decalColors, newCount);
            for (int i = oldCount; i < newCount; i += 1) {
                // Each new slot copies the last old slot. Example: going from 2 slots to 4 fills
                // indices 2 and 3 with the value at index 1. When the old decal was null or
                // single-colour there is no old slot, so the main colour is copied.
                decalColors[i] = oldCount == 0 ? mainColor : decalColors[oldCount - 1];
            }
        }

        public Dye GetCarColor(CarColors carColor) {
            if (carColor == CarColors.Main) {
                return mainColor;
            }
            return GetDecalColor((int)carColor - 1);
        }

        /// <summary>
        /// A null slot falls back to the slot before it, checking further back until one is set.
        /// Example: slots [red, null, null] at index 2 return red.
        /// </summary>
        protected Dye GetDecalColor(int index) {
            Dye dye = decalColors[index];
            return dye == null ? GetDecalColor(index - 1) : dye;
        }

        public void SetCarColor(CarColors carColor, Dye dye) {
            if(carColor == CarColors.Main) {
                SetMainColor(dye);
            }
            else {
                SetDecalColor((int) carColor - 1, dye);
            }
        }

        public void SetMainColor(Dye dye) {
            mainColor = dye;
        }

        /// <summary>
        /// An out-of-range index is logged instead of thrown, and the array stays unchanged.
        /// </summary>
        public void SetDecalColor(int index, Dye dye) {
            try {
                decalColors[index] = dye;
            }
            catch(Exception) {
                Debug.LogError(string.Format("{0} is wrong index of decal color", index));
            }
        }

        /// <summary>
        /// Index 0 holds the main colour and index i holds decalColors[i - 1]. Example: two decal
        /// slots give a three-element array.
        /// </summary>
        public Color[] GetColors() {
            Color[] colors = new Color[decalColors.Length + 1];
            colors[0] = mainColor.color;
            for(int i = 1; i < colors.Length; i += 1) {
                colors[i] = decalColors[i - 1].color;
            }
            return colors;
        }

        public Addon GetAddon() {
            return addon;
        }

        public void SetAddon(Addon addon) {
            this.addon = addon;
        }

        /// <summary>
        /// Same layout as GetColors but with dye ids, packed with the decal id and addon id into a
        /// Skin.
        /// </summary>
        public Skin GetSkin() {
            uint[] colors = new uint[1 + decalColors.Length];
            colors[0] = mainColor.id;
            for(int i = 1; i < colors.Length; i += 1) {
                colors[i] = decalColors[i - 1].id;
            }
            return new Skin(decal.GetId(), colors, addon.id);
        }
    }
}
