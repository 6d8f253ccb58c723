using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The button click sound. A is set in Awake so every menu and game script can reach it.
/// </summary>
public class aud : MonoBehaviour {
	public static aud A;
	public AudioSource click;
	void Awake () {
		A = this;
	}

	public void WrapperPlayAud()
	{
		StartCoroutine (PlayAud ());
	}

	IEnumerator PlayAud()
	{
		click.Play ();
		yield return 0;
	}
}
