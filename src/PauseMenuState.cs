/*
 * Base for pause-menu screens during a race. On entry it pushes the header and footer proportions,
 * the content name and the back/accept buttons to the race behaviour.
 */
using UnityEngine;
using Race;

public class PauseMenuState : StateMachineBehaviour {
    public RaceStateMachineBehaviour race;
    public string contentName;
    public bool backButton;
    public bool acceptButton;

    /// <summary>
    /// These are defaults; subclasses that hide the race header set headerHeight to zero.
    /// </summary>
    protected float headerHeight = 0.2083f;
    protected float footerHeight = 0.10625f;
    
    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        race.SetProportions (headerHeight, footerHeight);
        race.ChangeContent (contentName);
        race.SetButtons (backButton, acceptButton);

        base.OnStateEnter (animator, stateInfo, layerIndex);
    }
}
