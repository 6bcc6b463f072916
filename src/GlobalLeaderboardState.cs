/*
 * Leaderboard tab for the global provider. It marks the global tab in animator flags and
 * highlights its button, then lets the base load the data.
 */
using UnityEngine;

public class GlobalLeaderboardState : LeaderboardsState {
    public GlobalLeaderboardState() {}

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Both flags are written so that a true value left by the local tab is cleared and
        // transitions can branch on the current tab.
        animator.SetBool ("IsGlobalLeaderboard", true);
        animator.SetBool ("IsLocalLeaderboard", false);

        leaderboard.ShowButtonAsActive (leaderboard.global);

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }

    public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        leaderboard.ShowButtonAsNotActive (leaderboard.global);

        base.OnStateExit (animator, stateInfo, layerIndex);
    }

    /// <summary>
    /// The base OnStateEnter calls this before Reload, so the global provider is in place when data
    /// loads.
    /// </summary>
    public override void SetProvider() {
        provider = leaderboard.leaderboardList.getGlobalProvider ();
    }
}
