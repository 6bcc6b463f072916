/*
 * Leaderboard tab for the local provider. It marks the local tab in animator flags and highlights
 * its button, then lets the base load the data.
 */
using UnityEngine;

public class LocalLeaderboardState : LeaderboardsState {
    public LocalLeaderboardState() {}

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Both flags are written so that a true value left by the global tab is cleared and
        // transitions can branch on the current tab.
        animator.SetBool ("IsGlobalLeaderboard", false);
        animator.SetBool ("IsLocalLeaderboard", true);

        leaderboard.ShowButtonAsActive (leaderboard.local);

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }

    public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        leaderboard.ShowButtonAsNotActive (leaderboard.local);

        base.OnStateExit (animator, stateInfo, layerIndex);
    }

    /// <summary>
    /// The base OnStateEnter calls this before Reload, so the local provider is in place when data
    /// loads.
    /// </summary>
    public override void SetProvider() {
        provider = leaderboard.leaderboardList.getLocalProvider ();
    }
}
