/*
 * One day tile of the daily bonus popup. ApplyStyle recolours its border, header, title, footer
 * and both shadows and swaps its background and image materials. SetReward writes the coin amount.
 * CheckDependencies requires every UI reference to be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVel.Engine;

namespace NordaVel {
    public class DailyBonusDay: BaseBehaviour {
        [SerializeField] private Image border;
        [SerializeField] private Image background;
        [SerializeField] private Image image;
        [SerializeField] private Image header;
        [SerializeField] private Text title;
        [SerializeField] private Image footer;
        [SerializeField] private Shadow icon;
        [SerializeField] private Shadow coins;
        [SerializeField] private Text reward;

        protected override void CheckDependencies() {
            base.CheckDependencies();
            IsAssigned(border);
            IsAssigned(background);
            IsAssigned(image);
            IsAssigned(header);
            IsAssigned(title);
            IsAssigned(footer);
            IsAssigned(icon);
            IsAssigned(coins);
            IsAssigned(reward);
        }

        public void ApplyStyle(DailyBonusStyle style) {
            border.color       = style.border;
            background.material   = style.background;
            image.material        = style.image;
            header.color       = style.header;
            title.color        = style.title;
            // A null or empty style text falls back to the GameObject's name, so a tile can be
            // labelled just by naming it.
            title.text         = string.IsNullOrEmpty(style.text) ? gameObject.name : style.text;
            footer.color       = style.footer;
            // The icon and coins shadows both take the same style colour.
            icon.effectColor   = style.shadow;
            coins.effectColor  = style.shadow;
        }

        public void SetReward(uint reward) {
            // Formatted through TrackPrice, so the reward uses the same text form as other prices.
            this.reward.text = new TrackPrice(reward).ToString();
        }
    }
}
