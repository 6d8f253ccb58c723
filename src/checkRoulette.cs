/*
 * Sends index and indexEffect to rouletteController.RC when a Point-tagged collider enters.
 */
using UnityEngine;

public class checkRoulette : MonoBehaviour {
	public int index;
	public int indexEffect;
	void OnTriggerEnter (Collider other)
	{
		if(other.tag == "Point")
		{
			rouletteController.RC.SetPointerSelected (index, indexEffect);
		}
	}
}
