/*
 * Calls Bank.instance.Trigger whenever the animator leaves the state this behaviour is attached
 * to; entering does nothing.
 */
using UnityEngine;

public class t1 : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        
    }

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		Bank.instance.Trigger ();
	}

	
}
