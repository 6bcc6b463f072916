/*
 * Pause-menu lobby with the race header hidden. After the base applies the layout, it reloads the
 * lobby.
 */
using NordaVel;
using UnityEngine;

public class PauseMenuLobbyState : PauseMenuState {
    public LobbyBehaviour lobby;

    public PauseMenuLobbyState() : base() {
        headerHeight = 0f;
    }

    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        race.HideHeader ();

        base.OnStateEnter (animator, stateInfo, layerIndex);
    
        // Reload comes after the base has switched the content and buttons.
        lobby.Reload ();
    }
}
