/*
 * Animator state behaviour that fires the Continue trigger on every frame the state updates while
 * any key or mouse button is held.
 */
using UnityEngine;

namespace NordaVel
{
	public class TapToContinueState : StateMachineBehaviour
	{
		private int trigger = Animator.StringToHash("Continue");

		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateUpdate(animator, stateInfo, layerIndex);

			if (Input.anyKey) {
				animator.SetTrigger(trigger);
			}

		}
	}
}
