/*
 * Animator state that, on entry, tells the race behaviour which menu screen is current, using the
 * menuScreen value set on this state.
 */
using UnityEngine;
using Race;

public class RaceScreenState : StateMachineBehaviour {
    public RaceStateMachineBehaviour race;
    public global::Race.eMenuScreen menuScreen;
    
    public RaceScreenState () {}

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        race.SetMenuScreen (menuScreen);

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }
}
