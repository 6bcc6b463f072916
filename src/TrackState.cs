/*
 * Menu screen state for "Track". On entering, it passes the animator's TrackID integer to
 * screen.SetDetails, then runs the base enter logic.
 */
using UnityEngine;

public class TrackState : MenuScreenState {
	public TrackDetailBehaviour screen;

	public TrackState() {
		contentName = "Track";
	}

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		screen.SetDetails(animator.GetInteger("TrackID"));

		base.OnStateEnter (animator, stateInfo, layerIndex);
	}
}
