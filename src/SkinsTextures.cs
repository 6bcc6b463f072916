/*
 * Holds the shader, decal, colors and addon resolved for the car body, helmet and wheels;
 * IntroScreenBehaviour.LoadSkins fills them in.
 */
using UnityEngine;

[System.Serializable]
public class SkinsTextures {
    public SkinTextures carBody;
    public SkinTextures helmet;
    public SkinTextures wheels;
}

[System.Serializable]
public class SkinTextures {
    public Shader shader;
    public Texture2D decal;
    public Color[] colors;
    public Texture2D addon;
}
