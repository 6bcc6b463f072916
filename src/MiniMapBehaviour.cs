/*
 * Shifts the minimap's RectTransform left once at start, and on screens wider than 1024 pixels
 * also enlarges it, choosing the amounts from the screen width.
 */
using UnityEngine;

public class MiniMapBehaviour : MonoBehaviour
{

    RectTransform rectTransform;
    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }
    // Use this for initialization
    void Start()
    {
        // A width of exactly 800 pixels matches no branch, so the rect keeps its placement.
        if (Screen.width > 1024f)
        {
            rectTransform.localPosition -= Vector3.right * 24f;
            rectTransform.sizeDelta += Vector2.up * 30f;
            rectTransform.sizeDelta += Vector2.right * 21f;

        }
        else if (Screen.width > 800f)
        {
            rectTransform.localPosition -= Vector3.right * 18f;
        }
        else if (Screen.width < 800f)
        {
            rectTransform.localPosition -= Vector3.right * 8f;
        }
    }
}
