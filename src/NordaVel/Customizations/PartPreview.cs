/*
 * Drives the preview materials of one car part. Every renderer in bodies has the material at
 * materialIndex updated together, so all meshes of the part stay alike. Shader property ids are
 * resolved once in Awake and reused by each setter, so those setters depend on Awake having run.
 * PreviewDecal, PreviewColor and PreviewAddon each change one aspect. ApplySkin sets shader,
 * textures and colours in one pass from a SkinTextures, and ApplyReflection adds reflection
 * strength and cubemap.
 */
using UnityEngine;
using NordaVel.Engine;

namespace NordaVel.Customizations {
    public class PartPreview: BaseBehaviour {
        [SerializeField] private MeshRenderer[] bodies;
        [SerializeField] private int materialIndex;
        /// <summary>
        /// Fallback colours for the secondary and tertiary properties when a decal supplies fewer
        /// colours. PreviewDecal reads indices 0 and 1, so at least two entries are needed.
        /// </summary>
        [SerializeField] private Color[] previewColors;
        private int textureId;
        private int mainColorId;
        private int primaryColorId;
        private int secondaryColorId;
        private int tertiaryColorId;
        private int addonId;
        private int reflectionId;
        private int cubeId;

        /// <summary>
        /// Caching ids from Shader.PropertyToID avoids a string lookup on every SetColor and
        /// SetTexture call.
        /// </summary>
        protected override void Awake() {
            textureId        = Shader.PropertyToID("_DecalTex");
            mainColorId      = Shader.PropertyToID("_Color");
            primaryColorId   = Shader.PropertyToID("_DecalPrimaryColor");
            secondaryColorId = Shader.PropertyToID("_DecalSecondaryColor");
            tertiaryColorId  = Shader.PropertyToID("_DecalTertiaryColor");
            addonId          = Shader.PropertyToID("_AddonsTex");
            reflectionId     = Shader.PropertyToID("_Reflection");
            cubeId           = Shader.PropertyToID("_Cube");
            base.Awake();
        }

        public void PreviewDecal(CarDecal decal, Texture2D tex, Color[] colors) {
            for (int i = 0; i < bodies.Length; i += 1) {
                // Renderer.materials returns this renderer's own material instances, so changes
                // here don't alter the shared material asset.
                Material material = bodies[i].materials[materialIndex];
                material.shader = decal.GetShader();
                material.SetTexture(textureId, tex);
                // Colours apply by position: 0 main, 1 primary, 2 secondary, 3 tertiary. Example:
                // a two-colour array sets main and primary, while previewColors[0] and [1] fill
                // secondary and tertiary. Main and primary keep their previous values when not
                // supplied.
                if (1 <= colors.Length) {
                    material.SetColor(mainColorId, colors[0]);
                }
                if (2 <= colors.Length) {
                    material.SetColor(primaryColorId, colors[1]);
                }
                if (3 <= colors.Length) {
                    material.SetColor(secondaryColorId, colors[2]);
                }
                else {
                    material.SetColor(secondaryColorId, previewColors[0]);
                }
                if (4 <= colors.Length) {
                    material.SetColor(tertiaryColorId, colors[3]);
                }
                else {
                    material.SetColor(tertiaryColorId, previewColors[1]);
                }
            }
        }

        public void PreviewColor(CarColors carColor, Color color) {
            for (int i = 0; i < bodies.Length; i += 1) {
                Material material = bodies[i].materials[materialIndex];
                material.SetColor(ColorId(carColor), color);
            }
        }

        /// <summary>
        /// Any slot other than Primary, Secondary or Tertiary, Main included, maps to the main
        /// colour property.
        /// </summary>
        private int ColorId(CarColors carColor) {
            if(carColor == CarColors.Primary) {
                return primaryColorId;
            }
            else if(carColor == CarColors.Secondary) {
                return secondaryColorId;
            }
            else if(carColor == CarColors.Tertiary) {
                return tertiaryColorId;
            }
            return mainColorId;
        }

        public void PreviewAddon(Addon addon, Texture2D tex) {
            for (int i = 0; i < bodies.Length; i += 1) {
                Material material = bodies[i].materials[materialIndex];
                material.SetTexture(addonId, tex);
            }
        }

        /// <summary>
        /// Colours map by index through ColorId, so skin.colors[j] goes to the property for
        /// (CarColors)j. Indices that don't cast to Primary, Secondary or Tertiary land on the main
        /// colour.
        /// </summary>
        public void ApplySkin(SkinTextures skin) {
            for (int i = 0; i < bodies.Length; i += 1) {
                Material material = bodies[i].materials[materialIndex];
                material.shader = skin.shader;
                material.SetTexture(addonId, skin.addon);
                material.SetTexture(textureId, skin.decal);
                for (int j = 0; j < skin.colors.Length; j += 1) {
                    material.SetColor(ColorId((CarColors)j), skin.colors[j]);
                }
            }
        }

        public void ApplyReflection(float reflection, Cubemap cube) {
            for (int i = 0; i < bodies.Length; i += 1) {
                Material material = bodies[i].materials[materialIndex];
                material.SetFloat(reflectionId, reflection);
                material.SetTexture(cubeId, cube);
            }
        }
    }
}
