/*
 * Shows a one-time tutorial tooltip on the trophies button for players who already hold a trophy,
 * and removes it when the button is clicked. Start creates the tooltip and binds the button;
 * OnEnable binds again only once a tooltip exists, because Unity calls OnEnable before the first
 * Start. Clicking destroys the tooltip, unbinds the handler and saves the completed step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Formula.Tutorials
{
	public class TrophiesPositionsTutorialBehaviour : MonoBehaviour
	{
		public TooltipBehaviour tooltipPrefab;
		public PlayerBehaviour player;
		public Button trophiesButton;
		public string text;

		private Tutorial tutorial;
		private TooltipBehaviour tooltip;

		public void Start()
		{
			if (null == tooltip && player.HasAnyTrophies())
			{
				CreateTooltip();
				BindCompletion();
			}
		}

		public void OnEnable()
		{
			if (null != tooltip)
			{
				BindCompletion();
			}
		}

		protected void CreateTooltip()
		{
			tooltip = Instantiate(tooltipPrefab);
			tooltip.SetText(text);
			tooltip.transform.SetParent(trophiesButton.transform);
			tooltip.transform.localScale = Vector3.one;
		}

		protected void BindCompletion()
		{
			// When player.tutorial reports this step, return before activating the tooltip or
			// adding a listener, so no click handler is attached.
			if (player.tutorial.TrophiesPositions())
			{
				return;
			}

			tooltip.gameObject.SetActive(true);
			trophiesButton.onClick.AddListener(OnCompleted);
		}

		public void OnCompleted()
		{
			// Completion order: drop the tooltip, detach this handler so later clicks do nothing
			// here, then mark the step and persist the player.
			Destroy(tooltip.gameObject);

			trophiesButton.onClick.RemoveListener(OnCompleted);
			player.tutorial.TrophiesPositionsCompleted();
			player.Persist();
		}
	}
}
