/*
 * Pause screen entered when a race is paused. It rebinds escape to resume, pauses the race and
 * shows the header.
 */
using UnityEngine;
using Race;

public class PausedRaceState : PauseMenuState {
    public PausedRaceState() {}

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Earlier listeners are removed so escape only fires the ResumeRace trigger.
        race.escape.RemoveAllListeners ();
        race.escape.AddListener (() => { animator.SetTrigger ("ResumeRace"); });

        race.PauseRace ();
        race.ShowHeader ();

        // Clearing both flags means no leaderboard tab counts as open on the pause screen.
        animator.SetBool ("IsGlobalLeaderboard", false);
        animator.SetBool ("IsLocalLeaderboard", false);

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }
}
