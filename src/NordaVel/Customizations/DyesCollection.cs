/*
 * Looks up dyes across all configured colour definitions. It can search by id, list dyes for a
 * part and type in sorted order, or turn a list of ids into colours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class DyesCollection: BaseBehaviour {
        [SerializeField] private DyeDefinition[] colors;
        /// <summary>
        /// A buffer reused by GetDyes and cleared on each call. ToArray copies it out, so arrays
        /// already returned don't change on later calls.
        /// </summary>
        private List<Dye> result;

        protected override void Awake() {
            result = new List<Dye>();
            base.Awake();
        }

        public Dye GetById(uint id) {
            for(int i = 0; i < colors.Length; i += 1) {
                if(colors[i].HasDyeWithId(id)) {
                    return colors[i].GetDyeById(id);
                }
            }
            return null;
        }

        public Dye[] GetDyes(Parts part, DyeTypes type) {
            result.Clear();
            for (int i = 0; i < colors.Length; i += 1) {
                if (colors[i].HasDye(part, type)) {
                    result.Add(colors[i].GetDye(part, type));
                }
            }
            // Sorted with Dye.CompareTo, so by order first and then by price.
            result.Sort((a, b) => a.CompareTo(b));
            return result.ToArray();
        }

        public Color[] GetColors(uint[] ids) {
            Color[] result = new Color[ids.Length];
            for (int i = 0; i < result.Length; i += 1) {
                // Every id must resolve. GetById returns null for an unknown id, and reading its
                // colour then throws.
                result[i] = GetById(ids[i]).color;
            }
            return result;
        }
    }
}
