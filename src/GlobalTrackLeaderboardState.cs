/*
 * Global leaderboard for a single track. It resolves the track id from animator parameters, then
 * reuses the global tab flow with a track provider and the track's name as title.
 */
using UnityEngine;

public class GlobalTrackLeaderboardState : GlobalLeaderboardState {
    private int trackId;

    public GlobalTrackLeaderboardState () : base () {}
    
    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        int newTrackId = animator.GetInteger ("TrackLeaderboard");

        // A positive "TrackLeaderboard" is a one-shot request. Example: TrackLeaderboard=3 moves 3
        // into TrackID and resets TrackLeaderboard to 0, so a later re-entry reads 3 from TrackID.
        if (newTrackId > 0) {
            animator.SetInteger ("TrackLeaderboard", 0);
            animator.SetInteger ("TrackID", newTrackId);
        } else {
            newTrackId = animator.GetInteger ("TrackID");
        }

        // This must be set before base.OnStateEnter, which calls SetProvider and GetTitle.
        trackId = newTrackId;

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }

    public override void SetProvider() {
        provider = leaderboard.leaderboardList.getTrackProvider (trackId);
    }

    public override string GetTitle() {
        return tracks.tracksList.getTrack (trackId).name;
    }
}
