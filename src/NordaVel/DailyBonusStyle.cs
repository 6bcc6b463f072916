/*
 * Serializable bundle of colours, two materials and a text string that make up one daily bonus
 * look.
 */
using System;
using UnityEngine;

namespace NordaVel
{
    [Serializable]
    public class DailyBonusStyle
    {
        public Color border;
        public Material background;
        public Material image;
        public Color header;
        public Color title;
        public string text;
        public Color footer;
        public Color shadow;
    }
}
