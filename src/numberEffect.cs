/*
 * Highlights the mesh when a Player-tagged collider enters: the color eases to hover over 1
 * second, holds, then eases back, and isEffect blocks any retrigger for those 3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class numberEffect : MonoBehaviour {
	public Color normal;
	public Color hover;
	public Renderer mesh;
	bool isEffect;

	void OnTriggerEnter (Collider other)
	{
		if(other.tag == "Player" && !isEffect)
		{
			// The entering collider is disabled, and nothing in this file re-enables it.
			other.GetComponent<Collider> ().enabled = false;
			WrapperPlayEffect ();
		}
	}

	void WrapperPlayEffect()
	{
		StartCoroutine(PlayEffect());
	}

	IEnumerator PlayEffect()
	{
		isEffect = true;
		StartCoroutine (SmoothColor (normal, hover, 1, mesh));
		yield return new WaitForSeconds (2);
		StartCoroutine (SmoothColor (hover, normal, 1, mesh));
		yield return new WaitForSeconds (1);
		isEffect = false;
	}

	IEnumerator SmoothColor(Color startpos, Color endpos, float seconds, Renderer r)
	{
		float t = 0.0f;
		while (t <= 1.0) {
			t += Time.deltaTime/seconds; 
			r.material.color = Color.Lerp (startpos, endpos , Mathf.SmoothStep (0.0f, 1.0f, t));
			yield return 0;
		}
	}
}
