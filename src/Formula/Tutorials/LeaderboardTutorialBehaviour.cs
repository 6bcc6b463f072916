/*
 * Shows a tooltip on the leaderboard button until the player's leaderboard tutorial step is done,
 * and clears it on the first click. Start builds the tooltip once and binds the click. OnEnable
 * rebinds on later enables; on the first enable it runs before Start and finds no tooltip. A click
 * destroys the tooltip, removes its own listener, marks the step complete and saves the player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Formula.Tutorials
{
    public class LeaderboardTutorialBehaviour : MonoBehaviour
    {
        public TooltipBehaviour tooltipPrefab;
        public PlayerBehaviour player;
        public Button leaderboardButton;
        public string text;
        private Tutorial tutorial;
        private TooltipBehaviour tooltip;

        public void Start()
        {
            if (null == tooltip)
            {
                CreateTooltip();
                BindCompletion();
            }
        }

        public void OnEnable()
        {
            // Unity treats a destroyed tooltip as equal to null, so once the step is completed,
            // later enables do nothing.
            if (null != tooltip)
            {
                BindCompletion();
            }
        }

        protected void CreateTooltip()
        {
            tooltip = Instantiate(tooltipPrefab);
            tooltip.SetText(text);
            tooltip.transform.SetParent(leaderboardButton.transform);
            // SetParent keeps the world transform by default, so the scale is reset to one
            // relative to the button.
            tooltip.transform.localScale = Vector3.one;
        }

        protected void BindCompletion()
        {
            // Once the step is done, no listener is added and the tooltip is not activated.
            if (player.tutorial.Leaderboard())
            {
                return;
            }

            tooltip.gameObject.SetActive(true);
            // Each enable binds again, so the earlier listener is removed first and OnCompleted
            // runs once per click.
            leaderboardButton.onClick.RemoveListener(OnCompleted);
            leaderboardButton.onClick.AddListener(OnCompleted);
        }

        public void OnCompleted()
        {
            Destroy(tooltip.gameObject);
            leaderboardButton.onClick.RemoveListener(OnCompleted);
            player.tutorial.LeaderboardCompleted();
            player.Persist();
        }
    }
}
