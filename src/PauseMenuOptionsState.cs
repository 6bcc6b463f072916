/*
 * Options screen inside the pause menu. It hides the race header on entry and restores it on exit;
 * the layout uses a zero header height.
 */
using UnityEngine;

public class PauseMenuOptionsState : PauseMenuState {
    public PauseMenuBehaviour options;

    public PauseMenuOptionsState() {
        contentName = "Options";
        headerHeight = 0f;
    }

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The header is hidden before the base pushes the proportions and content.
        race.HideHeader ();

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }

    public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // This restores the header that other pause states hide but do not show again.
        race.ShowHeader ();

        base.OnStateExit (animator, stateInfo, layerIndex);
    }
}
