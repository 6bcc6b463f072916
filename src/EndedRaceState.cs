/*
 * Animator state that, on entry, calls EndRace on the assigned race behaviour and then runs the
 * base entry hook.
 */
using UnityEngine;
using Race;


public class EndedRaceState : StateMachineBehaviour {
    public RaceStateMachineBehaviour race;

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        race.EndRace ();

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }
}
