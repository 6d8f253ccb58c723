/*
 * Sets the NavMeshAgent velocity from the Animator's root motion, so the agent moves at the speed
 * of the animation.
 */
using UnityEngine;

public class charController : MonoBehaviour {
	Animator anim;
	UnityEngine.AI.NavMeshAgent agent;
	// Use this for initialization
	void Start () {
		anim = this.GetComponent<Animator>();
		agent = this.GetComponent<UnityEngine.AI.NavMeshAgent>();
	}

	void OnAnimatorMove ()
	{
		if(anim && agent)
		{
			agent.velocity = anim.deltaPosition / Time.deltaTime;
		}
	}
}
