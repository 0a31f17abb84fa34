/*
 * Animator state behaviour that sets the named bool parameter to the chosen value on entering the
 * state and always resets it to false on leaving.
 */
using UnityEngine;

public class ChangeStateBool : StateMachineBehaviour {

	public string name;

	public bool state;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool (name, state);
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool (name, false);
	}
}
