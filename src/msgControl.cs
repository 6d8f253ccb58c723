/*
 * Shows spoken messages in a panel. Every 20 seconds it picks a random allMsg entry, and on
 * request it shows an allWarnings entry, which takes priority. Each text is paired with the
 * AudioSource at the same index. isMsg and isWarning keep each kind to one at a time. PlayWarning
 * uses stopMsg to cut a running message short and waits for it to end. Both kinds call
 * WrapperSetPrudence(true) first when isPrudence is false and WrapperSetPrudence(false)
 * afterwards, pausing a fixed time after each call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class msgControl : MonoBehaviour {
	public static msgControl MC;
	[Header("UI")]
	public CanvasGroup panelMsg;
	public Text txtMsg;
	public RectTransform rtImg;
	public RectTransform upRT;
	public RectTransform downRT;
	[Header("Texts")]
	public string[] allMsg;
	public AudioSource[] audMsg;
	public string[] allWarnings;
	public AudioSource[] audWarnings;
	public float[] timeWarnigs;
	[HideInInspector]
	public bool isMsg;
	[HideInInspector]
	public bool isWarning;
	bool stopMsg;
	// Use this for initialization
	void Awake () {
		MC = this;
	}
	void Start () {
		WrapperRandomMsg();
	}

	public void WrapperRandomMsg()
	{
		StartCoroutine (RandomMsg());
	}

	IEnumerator RandomMsg()
	{
		while(true)
		{
			yield return new WaitForSeconds (20);
			// Random.Range with ints excludes the upper bound, so rnd runs from 0 to allMsg.Length
			// - 1. The message is skipped if a warning is showing.
			int rnd = Random.Range (0, allMsg.Length);
			if(!isWarning)
			{
				WrapperPlayMsg(rnd);
				yield return 0;
				while(isMsg || isWarning)
				{
					yield return 0;
				}
			}
		}
	}

	public void WrapperPlayMsg(int ind)
	{
		// A call made while a message runs is dropped, not queued.
		if(!isMsg)
			StartCoroutine (PlayMsg (ind));
	}

	IEnumerator PlayMsg(int ind)
	{
		isMsg = true;
		if(!voiceController.VC.isPrudence)
		{
			voiceController.VC.WrapperSetPrudence(true);

			yield return new WaitForSeconds (3.333f);
		}
		txtMsg.text = allMsg [ind];
		panelMsg.gameObject.SetActive (true);
		StartCoroutine (SmoothMoveRT (downRT.localPosition, upRT.localPosition, 0.5f, rtImg));
		audMsg [ind].Play ();
		float StartTime = Time.time;
		float t = 0;
		voiceController.VC.SetTalk (true);
		// Runs for the clip length measured with Time.time, or stops early once stopMsg is set.
		while(t < audMsg [ind].clip.length && !stopMsg)
		{
			yield return 0;
			t = Time.time - StartTime;
		}
		voiceController.VC.SetTalk (false);
		audMsg [ind].Stop ();

		StartCoroutine (SmoothMoveRT (upRT.localPosition, downRT.localPosition, 0.5f, rtImg));
		// When a message is cut short, the hide step is skipped and left to the warning that
		// interrupted it.
		if(voiceController.VC.isPrudence && !stopMsg)
		{
			voiceController.VC.WrapperSetPrudence(false);
			yield return new WaitForSeconds (3.833f);
		}
		panelMsg.gameObject.SetActive (false);
		isMsg = false;
	}

	public void WrapperPlayWarning(int ind)
	{
		if(voiceController.VC.isVoice)
		{
			return;
		}
		if(!isWarning)
			StartCoroutine (PlayWarning (ind));
	}

	IEnumerator PlayWarning(int ind)
	{
		isWarning = true;
		// Waits for PlayMsg to clear isMsg, then resets stopMsg so that later messages play in
		// full.
		if(isMsg)
		{
			stopMsg = true;
			while(isMsg)
			{
				yield return 0;
			}
			stopMsg = false;
		}
		if(!voiceController.VC.isPrudence)
		{
			voiceController.VC.WrapperSetPrudence(true);
			yield return new WaitForSeconds (3.833f);
		}
		txtMsg.text = allWarnings [ind];
		panelMsg.gameObject.SetActive (true);
		StartCoroutine (SmoothMoveRT (downRT.localPosition, upRT.localPosition, 0.5f, rtImg));
		audWarnings [ind].Play ();
		voiceController.VC.SetTalk (true);
		// The duration comes from timeWarnigs, not from the clip length.
		yield return new WaitForSeconds (timeWarnigs[ind]);
		voiceController.VC.SetTalk (false);
		audWarnings [ind].Stop ();
		StartCoroutine (SmoothMoveRT (upRT.localPosition, downRT.localPosition, 0.5f, rtImg));
		if(voiceController.VC.isPrudence)
		{
			voiceController.VC.WrapperSetPrudence(false);
			yield return new WaitForSeconds (3.833f);
		}
		panelMsg.gameObject.SetActive (false);
		isWarning = false;
	}

	#region SmoothFade
	IEnumerator SmoothFadeCG (float startpos, float endpos, float seconds, CanvasGroup cg)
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
	IEnumerator SmoothMoveRT (Vector3 startpos, Vector3 endpos, float seconds, RectTransform rt)
	{
		float t = 0.0f;
		while (t <= 1.0) {
			t += Time.deltaTime/seconds; 
			rt.localPosition = Vector3.Lerp (startpos, endpos , Mathf.SmoothStep (0.0f, 1.0f, t));
			yield return 0;
		}
	}
	#endregion
}
