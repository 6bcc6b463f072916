/*
 * Splits a screen's height into header, content and footer bands from two fractions of the canvas
 * height.
 */
using System;

using UnityEngine;

public class MenuScreen {
    private Transform screen;

    private Transform header;

    private Transform content;

    private Transform footer;

    public MenuScreen(Transform screen, Transform header, Transform content, Transform footer) {
        this.screen = screen;
        this.header = header;
        this.content = content;
        this.footer = footer;
    }

    /// <summary>
    /// Header and footer heights are floored, and content gets the remainder, so the three bands
    /// add up to the canvas height exactly. With height 1000, 0.125 and 0.1 give header 125, footer
    /// 100 and content 775, placed 125 down.
    /// </summary>
    public void layout(float headerHeightRelative, float footerHeightRelative) {
        RectTransform canvasTransform = screen.GetComponent<RectTransform>();
        Vector2 canvasSize = new Vector2(canvasTransform.rect.width, canvasTransform.rect.height);
        RectTransform headerTransform = header.GetComponent<RectTransform>();
        RectTransform contentTransform = content.GetComponent<RectTransform>();
        RectTransform footerTransform = footer.GetComponent<RectTransform>();
        float headerHeight = (float) Math.Floor(canvasSize.y * headerHeightRelative);
        float footerHeight = (float) Math.Floor(canvasSize.y * footerHeightRelative);
        headerTransform.sizeDelta = new Vector2(0, headerHeight);
        footerTransform.sizeDelta = new Vector2(0, footerHeight);
        float contentHeight = canvasSize.y - headerHeight - footerHeight;
        contentTransform.sizeDelta = new Vector2(0, contentHeight);
        contentTransform.anchoredPosition = new Vector2(0, -headerHeight);
    }
}
