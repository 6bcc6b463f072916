using UnityEngine;
using Race;

/// <summary>
/// The race is being driven: the pause menu is hidden and escape pauses the race.
/// </summary>
public class RacingState : StateMachineBehaviour
{
	public RaceStateMachineBehaviour race;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		race.escape.RemoveAllListeners();
		race.escape.AddListener(() => { race.Trigger("PauseRace"); });

		race.ResumeRace();

		base.OnStateEnter(animator, stateInfo, layerIndex);
	}
}
