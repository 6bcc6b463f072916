using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Race-stats screen after the finish; shows only the buttons named in raceStatsButtons.
/// </summary>
public class RaceStatsState : PauseMenuState
{
	public List<string> raceStatsButtons = new List<string>();

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		race.SetRaceStatsButtons(raceStatsButtons);

		base.OnStateEnter(animator, stateInfo, layerIndex);
	}
}
