/*
 * Base for menu screens driven by an Animator. Subclass constructors set contentName and may zero
 * headerHeight. On entry the state pushes the proportions, the content name and its button flags
 * to the shared menu state machine.
 */
using UnityEngine;

public class MenuScreenState : StateMachineBehaviour {
    public MenuStateMachine menu;

    public bool backButton;
    public bool acceptButton;
    public bool socialButtons;
    public bool trackButtons;
    public bool multiplayerButtons;
    public bool shopButtons;

    public float headerHeight { get; protected set; }
    public float footerHeight { get; protected set; }

    public string contentName { get; protected set; }

    public MenuScreenState() {
        // These defaults run before subclass constructors, which may override them.
        headerHeight = 0.2083f;
        footerHeight = 0.10625f;
    }
    
    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        menu.SetProportions (headerHeight, footerHeight);
        menu.ChangeContent (contentName);
        // The argument order differs from the field order: socialButtons goes first and backButton
        // second.
        menu.ActivateButtons (
            socialButtons,
            backButton,
            acceptButton,
            trackButtons,
            multiplayerButtons,
            shopButtons
        );
    }
}
