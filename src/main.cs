/*
 * Runs the opening and the mode choice. An intro camera glides in while two voice lines play, then
 * the code waits for the continue button. The main panel and the game selection panel follow, and
 * a fade leads into the car mode or the board mode. Intro waits on waitCon until SetIntro clears
 * it. SetIntro, WrapperPlay and WrapperSelectGame return early while a voice plays or isShowWin is
 * set. ShowWindow pops panels in for this script and for carController, and raises isShowWin for
 * its one-second animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class main : MonoBehaviour {
	public static main M;
	public Transform cam;
	public Transform camPosRou;
	public GameObject boardController;
	public GameObject carCam;
	public GameObject carController;
	[Header("UI")]
	public CanvasGroup panelMain;
	public CanvasGroup panelSG;
	public CanvasGroup fade;
	[Header("Intro")]
	public GameObject prudencia;
	public Transform camIntro;
	public Transform camEnd;
	public GameObject btnCont;
	bool waitCon;
	public CanvasGroup fade2;
	[HideInInspector]
	public bool isShowWin;
	// Use this for initialization
	void Awake () {
		M = this;
	}
	void Start () {
		StartCoroutine (Intro ());
	}

	IEnumerator Intro()
	{
		camIntro.gameObject.SetActive (true);
		prudencia.SetActive (true);
		cam.gameObject.SetActive (false);
		panelMain.gameObject.SetActive (false);
		fade2.gameObject.SetActive (true);
		// The 1-second fade-in and the 3-second camera glide start together, and the intro
		// continues when the glide ends.
		StartCoroutine (SmoothFade (1, 0, 1, fade2));
		StartCoroutine (SmoothMove (camIntro.localPosition, camEnd.localPosition, 3, camIntro));
		yield return new WaitForSeconds (3);
		fade2.gameObject.SetActive (false);
		voiceController.VC.WrapperPlayVoice (0);
		prudencia.GetComponent<Animator> ().SetBool ("talk", true);
		// Keeps the talk animation on while isVoice stays true, checking from the next frame
		// onward.
		yield return 0;
		while (voiceController.VC.isVoice) {
			yield return 0;
		}
		prudencia.GetComponent<Animator> ().SetBool ("talk", false);
		// The continue button appears before the second line plays, but SetIntro ignores presses
		// until that line ends.
		btnCont.SetActive (true);
		voiceController.VC.WrapperPlayVoice (1);
		prudencia.GetComponent<Animator> ().SetBool ("talk", true);
		yield return 0;
		while (voiceController.VC.isVoice) {
			yield return 0;
		}
		prudencia.GetComponent<Animator> ().SetBool ("talk", false);
		waitCon = true;
		while(waitCon)
		{
			yield return 0;
		}
		// Fades to black, swaps the intro camera and character for the main camera and panel, then
		// fades back in.
		fade2.gameObject.SetActive (true);
		StartCoroutine (SmoothFade (0, 1, 0.5f, fade2));
		yield return new WaitForSeconds (0.5f);
		btnCont.SetActive (false);
		panelMain.gameObject.SetActive (true);
		cam.gameObject.SetActive (true);
		camIntro.gameObject.SetActive (false);
		prudencia.SetActive (false);
		StartCoroutine (SmoothFade (1, 0, 0.5f, fade2));
		yield return new WaitForSeconds (0.5f);
		fade2.gameObject.SetActive (false);
		StartCoroutine(PlayVoiceStart());
	}

	public void SetIntro()
	{
		if (voiceController.VC.isVoice || isShowWin) {
			return;
		}
		aud.A.WrapperPlayAud ();
		waitCon = false;
	}

	IEnumerator PlayVoiceStart()
	{
		voiceController.VC.WrapperSetPrudence(true);
		voiceController.VC.WrapperPlayVoice (2);
		yield return 0;
	}

	public void WrapperPlay()
	{
		if (voiceController.VC.isVoice || isShowWin) {
			return;
		}
		StartCoroutine (Play ());
	}

	IEnumerator Play()
	{
		aud.A.WrapperPlayAud ();
		panelMain.gameObject.SetActive (false);
		panelSG.gameObject.SetActive (true);
		WrapperShowWindow (panelSG.GetComponent<RectTransform> ());
		yield return new WaitForSeconds (1);
		voiceController.VC.WrapperPlayVoice (3);
	}
	public void WrapperSelectGame(int ind)
	{
		if (voiceController.VC.isVoice || isShowWin) {
			return;
		}
		aud.A.WrapperPlayAud ();
		StartCoroutine (SelectGame(ind));
	}

	IEnumerator SelectGame(int ind)
	{
		// ind 0 enables the car camera and the carController object; any other value moves cam to
		// camPosRou and enables boardController. Both cases make the swap behind a 0.5-second fade
		// out and a 0.5-second fade in.
		if(ind == 0)
		{
			fade.gameObject.SetActive (true);
			StartCoroutine (SmoothFade (0, 1, 0.5f, fade));
			yield return new WaitForSeconds (0.5f);
			panelSG.gameObject.SetActive (false);
			cam.gameObject.SetActive (false);
			carCam.SetActive (true);
			carController.SetActive (true);
			StartCoroutine (SmoothFade (1, 0, 0.5f, fade));
			yield return new WaitForSeconds (0.5f);
			fade.gameObject.SetActive (false);
		}
		else
		{
			fade.gameObject.SetActive (true);
			StartCoroutine (SmoothFade (0, 1, 0.5f, fade));
			yield return new WaitForSeconds (0.5f);
			panelSG.gameObject.SetActive (false);
			cam.position = camPosRou.position;
			cam.rotation = camPosRou.rotation;
			boardController.SetActive (true);
			StartCoroutine (SmoothFade (1, 0, 0.5f, fade));
			yield return new WaitForSeconds (0.5f);
			fade.gameObject.SetActive (false);
		}
	}

	public void WrapperShowWindow(RectTransform panel)
	{
		StartCoroutine (ShowWindow (panel));
	}

	IEnumerator ShowWindow(RectTransform panel)
	{
		isShowWin = true;
		// Trace with originScale 1: the scale goes from 0 to 1.3 over 0.5 s, then back from 1.3 to
		// 1 over the next 0.5 s, ending at the panel's starting scale.
		Vector3 originScale = panel.localScale;
		StartCoroutine (SmoothScaleRT (Vector3.zero, originScale * 1.3f, 0.5f, panel));
		yield return new WaitForSeconds (0.5f);
		StartCoroutine (SmoothScaleRT (originScale * 1.3f, originScale, 0.5f, panel));
		yield return new WaitForSeconds (0.5f);
		isShowWin = false;
	}

	#region SmoothFade
	/// <summary>
	/// Each frame adds deltaTime/seconds to t. SmoothStep clamps t, so the frame where t passes 1
	/// writes endpos exactly. The same easing drives the move, rotate and scale helpers below.
	/// </summary>
	IEnumerator SmoothFade (float startpos, float endpos, float seconds, CanvasGroup cg)
	{
		float t = 0.0f;
		while (t <= 1.0) {
			t += Time.deltaTime/seconds; 
			cg.alpha = Mathf.Lerp(startpos, endpos , Mathf.SmoothStep (0.0f, 1.0f, t));
			yield return 0;
		}
	}
	#endregion

	#region SmoothMove
	IEnumerator SmoothMove (Vector3 startpos, Vector3 endpos, float seconds, Transform trans)
	{
		float t = 0.0f;
		while (t <= 1.0) {
			t += Time.deltaTime/seconds; 
			trans.localPosition = Vector3.Lerp (startpos, endpos , Mathf.SmoothStep (0.0f, 1.0f, t));
			yield return 0;
		}
	}
	#endregion

	#region SmoothRotate
	IEnumerator SmoothRot(Quaternion startpos, Quaternion endpos, float seconds, Transform trans)
	{
		float t = 0.0f;
		while (t <= 1.0) {
			t += Time.deltaTime/seconds; 
			trans.localRotation = Quaternion.Lerp (startpos, endpos , Mathf.SmoothStep (0.0f, 1.0f, t));
			yield return 0;
		}
	}
	#endregion
	IEnumerator SmoothScaleRT (Vector3 startpos, Vector3 endpos, float seconds, RectTransform rt)
	{
		float t = 0.0f;
		while (t <= 1.0) {
			t += Time.deltaTime/seconds; 
			rt.localScale = Vector3.Lerp (startpos, endpos , Mathf.SmoothStep (0.0f, 1.0f, t));
			yield return 0;
		}
	}
}
