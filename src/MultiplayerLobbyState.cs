/*
 * Menu state for the multiplayer lobby. It hides the shared menu header while active and shows it
 * again on exit.
 */
using UnityEngine;

public class MultiplayerLobbyState : MenuScreenState {
    public MultiplayerLobbyState() {
        contentName = "MultiplayerLobby";
        headerHeight = 0f;
    }

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The header is hidden before the base applies the layout, whose header height is zero
        // here.
        menu.header.gameObject.SetActive (false);

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }

    public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        menu.header.gameObject.SetActive (true);

        base.OnStateExit (animator, stateInfo, layerIndex);
    }
}
