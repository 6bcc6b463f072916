/*
 * Animator state that, on entry, calls EndMultiplayer on the assigned race behaviour and then runs
 * the base entry hook.
 */
using UnityEngine;
using Race;


public class EndedMultiplayerState : StateMachineBehaviour {
    public RaceStateMachineBehaviour race;

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        race.EndMultiplayer ();

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }
}
