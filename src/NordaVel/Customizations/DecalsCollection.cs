/*
 * Finds a decal's shader by id with a linear scan over the configured decals. It returns null when
 * no decal matches.
 */
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class DecalsCollection: BaseBehaviour {
        [SerializeField] private CarDecal[] decals;

        public Shader GetDecalShader(uint id) {
            for(int i = 0; i < decals.Length; i += 1) {
                if (decals[i].id == id) {
                    return decals[i].shader;
                }
            }
            return null;
        }
    }
}
