/*
 * Animator state that starts the screen music on entry, without calling the base entry hook.
 */
using UnityEngine;

public class PlayStateBehaviour : MusicState {
    public PlayStateBehaviour() {}

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        music.Play();
    }

}
