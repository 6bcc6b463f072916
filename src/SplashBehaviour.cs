/*
 * Base for sliding splash panels. Start measures the canvas and panel widths and parks the panel
 * just off the right edge. TranslateX interpolates the local x between two positions, and SetScale
 * maps 0 to 1 onto a uniform scale.
 */
using UnityEngine;

public class SplashBehaviour : MonoBehaviour
{
    public Canvas canvas;

    protected float screenWidth;
    protected float splashWidth;

    public void Start()
    {
        screenWidth = canvas.GetComponent<RectTransform>().rect.width;
        splashWidth = this.GetComponent<RectTransform>().rect.width;

        TranslateX(0.0f, (screenWidth * 0.5f) + (splashWidth * 0.5f) + 10.0f, 0.0f);
    }

    protected void TranslateX(float scale, float from, float to)
    {
        // Linear: scale 0 gives from, 1 gives to and 0.5 the midpoint, and y is reset to 0.
        transform.localPosition = new Vector2(from + ((to - from) * scale), 0.0f);
    }

    protected void SetScale(float scale, float minScale = 0.5f, float maxScale = 1.0f)
    {
        // With the default range, scale 0 gives 0.5, 0.5 gives 0.75 and 1 gives 1; z stays 1.
        float value = minScale + (scale * (maxScale - minScale));
        transform.localScale = new Vector3(value, value, 1.0f);
    }
}
