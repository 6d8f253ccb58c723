/*
 * Plays one sound at a time on contact with a Point-tagged object: it clones the first
 * rouletteController.RC.auds entry here, plays it, and destroys the clone when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class hitSound : MonoBehaviour {
	bool isPlaying;
	void OnCollisionEnter(Collision other)
	{
		if(other.transform.tag == "Point" && !isPlaying)
		{
			StartCoroutine (InsAud ());
		}
	}

	IEnumerator InsAud()
	{
		isPlaying = true;
		AudioSource aud = Instantiate (rouletteController.RC.auds[0], transform.position, transform.rotation);
		aud.Play ();
		while(aud.isPlaying)
		{
			yield return 0;
		}
		Destroy(aud.gameObject);
		isPlaying = false;
	}
}
