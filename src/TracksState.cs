/*
 * Menu screen state for "Tracks". On entering, it casts the animator's DifficultyID integer to
 * uint and passes it to tracks.SetDifficulty, then runs the base enter logic.
 */
using UnityEngine;

public class TracksState : MenuScreenState {
	public TracksBehaviour tracks;

	public TracksState() {
		contentName = "Tracks";
	}

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		tracks.SetDifficulty((uint)animator.GetInteger("DifficultyID"));

		base.OnStateEnter (animator, stateInfo, layerIndex);
	}
}
