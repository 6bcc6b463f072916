// Stand-in for the Unity engine (UnityEngine.UI): Selectable, Button, Slider, InputField, ScrollRect, ColorBlock and SpriteState as plain data with their events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Selectable : MonoBehaviour
    {
        /// <summary>
        /// There is no None member, unlike Unity, where None is 0, so a default Transition here
        /// matches no named value.
        /// </summary>
        public enum Transition { ColorTint = 1, SpriteSwap }

        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; }
        public SpriteState spriteState { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float current;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get { return current; }
            // Any value is stored unclamped, unlike Unity's Slider, which first clamps it to
            // minValue..maxValue (0 to 1 by default).
            set { if (current == value) return; current = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        public string text { get; set; } = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
    }

    public class ScrollRect : MonoBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 position = new Vector2(0, 1);
        public RectTransform content { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 normalizedPosition
        {
            get { return position; }
            set { if (position == value) return; position = value; onValueChanged.Invoke(value); }
        }
        public float verticalNormalizedPosition
        {
            get { return position.y; }
            set { normalizedPosition = new Vector2(position.x, value); }
        }
    }
}
