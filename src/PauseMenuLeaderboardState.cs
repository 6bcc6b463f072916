/*
 * Track leaderboard inside the pause menu. Per-state flags choose whether it acts as the global or
 * local tab. It writes those flags to the animator, loads the track's provider and title, hides
 * the race header, then reloads after the base layout.
 */
using UnityEngine;

public class PauseMenuLeaderboardState : PauseMenuState {
    public LeaderboardBehaviour leaderboard;
    public LeaderboardProvider provider;
    public TrackData track;
    public bool IsGlobalLeaderboard;
    public bool IsLocalLeaderboard;

    public PauseMenuLeaderboardState() : base () {
        headerHeight = 0f;
    }

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The inspector flags are copied into the animator so transitions can tell which tab is
        // open.
        animator.SetBool ("IsGlobalLeaderboard", IsGlobalLeaderboard);
        animator.SetBool ("IsLocalLeaderboard", IsLocalLeaderboard);

        SetProvider();

        leaderboard.SetTitle (GetTitle());

        // When IsGlobalLeaderboard is false the local button is highlighted, even if
        // IsLocalLeaderboard is also false.
        leaderboard.ShowButtonAsActive (IsGlobalLeaderboard ? leaderboard.global : leaderboard.local);

        race.HideHeader ();

        // The base sets proportions, content and buttons; Reload follows so it runs after the
        // layout change.
        base.OnStateEnter (animator, stateInfo, layerIndex);

        leaderboard.Reload (provider);
    }

    public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The same choice as on entry picks the button to un-highlight.
        leaderboard.ShowButtonAsNotActive (IsGlobalLeaderboard ? leaderboard.global : leaderboard.local);

        base.OnStateExit (animator, stateInfo, layerIndex);
    }

    /// <summary>
    /// This uses the track provider whichever flag is set; only the highlighted button differs.
    /// </summary>
    virtual public void SetProvider() {
        provider = leaderboard.leaderboardList.getTrackProvider (track.id);
    }

    virtual public string GetTitle() {
        return track.name;
    }
}
