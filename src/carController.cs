/*
 * Runs the driving mode: it collects a name and avatar choice, plays voiced instructions, switches
 * between walking and five cars, and spawns and respawns coin groups. UserData waits until SetData
 * accepts the input, then activates the chosen avatar and starts the splash effect and Ins. Ins
 * pauses on each step until SetIns is called. ChangeCar moves indexCar through 0 (the avatar) and
 * cars 1 to 5, and uses the Change fade to swap cameras and joysticks. isChange blocks further
 * switches until that fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LorbeDex;
using UnityEngine.SceneManagement;

public class carController : MonoBehaviour {
	public static carController CC;
	public GameObject playerCam;
	/// <summary>
	/// Indexed by indexCar, and ChangeCar starts and stops the engines of entries 1 to 5, so the
	/// array needs at least six slots.
	/// </summary>
	public CarControl[] CarC;
	public CarsControl CarsC;
	public GameObject[] carCam;
	public Transform avatarM;
	public Transform avatarF;
	public Transform player;
	public CanvasGroup fade;
	public GameObject msgs;
	public CanvasGroup panelGame;
	[Header("UserData")]
	public CanvasGroup panelData;
	public InputField inputName;
	public Toggle genreM;
	public Toggle genreF;
	bool waitData;
	[Header("Coins")]
	public Transform[] coinsPos;
	public Coins[] allCoins;
	public float totalCoins;
	public Text txtScore;
	/// <summary>
	/// 0 selects the avatar and 1 to 5 select a car; after 5 it wraps back to 0.
	/// </summary>
	int indexCar;
	[Header("Joystick")]
	public GameObject joy;
	public GameObject joyCar;
	/// <summary>
	/// True while Change is fading, so ChangeCar ignores presses and the views cannot be swapped
	/// halfway through.
	/// </summary>
	bool isChange;
	[Header("Instructions")]
	public CanvasGroup panelIns;
	public Text txtIns;
	public string[] ins;
	/// <summary>
	/// Read in step with ins, so it must be at least as long as ins.
	/// </summary>
	public int[] indVoice;
	bool waitIns;
	[Header("Effect Txt")]
	public RectTransform txtEffect;
	[Header("Logo")]
	public GameObject logoM;
	// Use this for initialization
	void Awake () {
		CC = this;
	}
	void Start () {
		WrapperUserData();
		WrapperSpawnCoins();
	}
	/// <summary>
	/// One respawn-timer flag per coin group, which caps tracking at ten groups.
	/// </summary>
	private bool[] waitR = new bool[10];
	// Update is called once per frame
	void Update () {
		
		txtScore.text = "Puntos: " + totalCoins;
	}

	public void ChangeCar()
	{
		if(isChange)
		{
			return;
		}
		aud.A.WrapperPlayAud();
		// Trace: going from 5 to 0 fades back to the avatar and stops CarC[5]; going from 0 to 1
		// fades into the car and starts only CarC[1]; going from 2 to 3 stops CarC[2] and starts
		// CarC[3].
		int prevIndexcar = indexCar;
		if(indexCar == 5)
		{
			indexCar = 0;
		}
		else
		{
			indexCar++;
		}
		// Only the 0 and 1 steps cross between the avatar and the cars, so only they run the fade;
		// steps among cars 1 to 5 keep the car view.
		if(indexCar == 0)
		{
			CarsC.ChangeCar(1);
			WrapperChange(false);
		}
		else if(indexCar == 1)
		{
			CarsC.ChangeCar(0);
			WrapperChange(true);
		}
		else
		{
			CarsC.ChangeCar(1);
		}

		if(indexCar == 0)
		{
			CarC[prevIndexcar].sub.SetEngine(false);
		}
		else
		{
			if(prevIndexcar == 0)
			{
				CarC[indexCar].sub.SetEngine(true);
			}
			else
			{
				CarC[prevIndexcar].sub.SetEngine(false);
				CarC[indexCar].sub.SetEngine(true);
			}
		}
	}

	public void Exit()
	{
		aud.A.WrapperPlayAud();
		SceneManager.LoadScene (SceneManager.GetActiveScene().name);
	}

	public void WrapperUserData()
	{
		StartCoroutine (UserData ());
	}

	IEnumerator UserData()
	{
		panelData.gameObject.SetActive (true);
		main.M.WrapperShowWindow (panelData.GetComponent<RectTransform> ());
		yield return new WaitForSeconds (1f);
		voiceController.VC.WrapperPlayVoice (4);
		// Reset before the wait so that an earlier SetData press cannot skip this prompt.
		waitData = false;
		while(!waitData)
		{
			yield return 0;
		}
		// CheckData requires one toggle to be on, so when genreM is off, avatarF is used.
		if(genreM.isOn)
		{
			player = avatarM;
		}
		else
		{
			player = avatarF;
		}
		player.gameObject.SetActive (true);
		playerCam.GetComponent<TPCamera> ().follow = player;
		playerCam.GetComponent<TPCamera>().enabled = true;
		panelData.gameObject.SetActive (false);
		panelGame.gameObject.SetActive (true);
		logoM.SetActive(true);
		voiceController.VC.WrapperSetPrudence (false);
		joy.SetActive (true);
		joyCar.SetActive (false);
		WrapperSplashEffect ();
		yield return new WaitForSeconds (1.5f);
		WrapperIns ();
	}
	public void SetData()
	{
		if(!CheckData())
		{
			return;
		}
		aud.A.WrapperPlayAud();
		// A press while a voice line plays or a window is still scaling in is ignored, and
		// UserData keeps waiting.
		if (voiceController.VC.isVoice || main.M.isShowWin) {
			return;
		}
		aud.A.WrapperPlayAud ();
		waitData = true;
	}

	/// <summary>
	/// Keeps the toggles exclusive: turning one on clears the other, and turning one off leaves the
	/// other as it is.
	/// </summary>
	public void SetGenre(int ind)
	{
		if(ind == 0)
		{
			if(genreM.isOn)
			{
				genreF.isOn = false;
			}
		}
		else
		{
			if(genreF.isOn)
			{
				genreM.isOn = false;
			}
		}
	}

	bool CheckData()
	{
		if(inputName.text != string.Empty)
		{
			if(genreM.isOn || genreF.isOn)
			{
				return true;
			}
		}
		return false;
	}

	public void WrapperIns()
	{
		StartCoroutine (Ins());
	}

	IEnumerator Ins()
	{
		for (int i = 0; i < ins.Length; i++) {
			txtIns.text = ins [i];
			panelIns.gameObject.SetActive (true);
			main.M.WrapperShowWindow (panelIns.GetComponent<RectTransform> ());
			// The delay grows with the step: 0 seconds for the first instruction, 1 for the
			// second, 2 for the third.
			yield return new WaitForSeconds (i);
			voiceController.VC.WrapperPlayVoice (indVoice [i]);
			waitIns = true;
			while(waitIns)
			{
				yield return 0;
			}
			waitIns = false;
			panelIns.gameObject.SetActive (false);
		}
		// msgs is optional; if it is assigned, it appears after the last instruction.
		if(msgs)
		{
			msgs.SetActive (true);
		}
	}

	public void SetIns()
	{
		if (voiceController.VC.isVoice || main.M.isShowWin) {
			return;
		}
		aud.A.WrapperPlayAud ();
		waitIns = false;
	}
	public void WrapperChange(bool s)
	{
		StartCoroutine (Change (s));
	}

	IEnumerator Change(bool s)
	{
		aud.A.WrapperPlayAud ();
		isChange = true;
		fade.gameObject.SetActive (true);
		// Fades to opaque in 0.5 seconds, swaps the views while the screen is covered, then fades
		// out; isChange stays true for the whole second.
		StartCoroutine(SmoothFadeCG(0, 1, 0.5f , fade));
		yield return new WaitForSeconds (0.5f);
		if(s)
		{
			playerCam.SetActive (false);
			player.gameObject.SetActive (false);
			joy.SetActive (false);
			joyCar.SetActive (true);
			for (int i = 0; i < carCam.Length; i++) {
				carCam [i].SetActive (true);
			}
		}
		else
		{
			playerCam.SetActive (true);
			player.gameObject.SetActive (true);
			joy.SetActive (true);
			joyCar.SetActive (false);
			for (int i = 0; i < carCam.Length; i++) {
				carCam [i].SetActive (false);
			}
		}
		StartCoroutine(SmoothFadeCG(1, 0, 0.5f, fade));
		yield return new WaitForSeconds (0.5f);
		fade.gameObject.SetActive (false);
		isChange = false;
	}
	public void WrapperSpawnCoins()
	{
		StartCoroutine (SpawnCoins());
	}
	IEnumerator SpawnCoins()
	{
		yield return new WaitForSeconds (0.1f);
		for (int i = 0; i < coinsPos.Length; i++) {
			CarsC.SpawnCoins (coinsPos [i]);
			yield return new WaitForSeconds (0.6f);
			for (int j = 0; j < allCoins[i].coins.Length; j++) {
				// Coin names use a stride of five per group: coin j of group i is found as "c"
				// plus j + 5i + 1 padded to three digits, so i = 1, j = 2 gives c008. The lookup
				// runs 0.6 seconds after that group's SpawnCoins call.
				allCoins[i].coins [j] = GameObject.Find ("c" + (j + (i * 5) + 1).ToString ("000"));
			}
		}
	}

	public void WrapperCheckCoins()
	{
		// A group counts as collected only when every coin in it is inactive; it then gets a
		// single 20-second respawn timer, and waitR stops repeated calls from stacking more
		// timers.
		for (int i = 0; i < allCoins.Length; i++) {
			bool isRevive = true;
			for (int j = 0; j < allCoins[i].coins.Length; j++) {
				if(allCoins[i].coins [j].activeInHierarchy)
				{
					isRevive = false;
				}
			}
			if(isRevive && !waitR[i])
			{
				StartCoroutine (WaitRespawn (i));
			}
		}
	}
	IEnumerator WaitRespawn(int ind)
	{
		waitR [ind] = true;
		yield return new WaitForSeconds (20);
		CarsC.SpawnCoins (coinsPos [ind]);
		waitR [ind] = false;
	}


	public void WrapperSplashEffect()
	{
		StartCoroutine (SplashEffect());
	}

	IEnumerator SplashEffect()
	{
		// Timeline: fade in from 0 to 0.5 s, grow to 1.3x from 0 to 0.75 s, shrink back from 0.75
		// to 1.5 s, fade out from 1.0 to 1.5 s, and hide at 1.5 s.
		voiceController.VC.WrapperPlayVoice (61);
		txtEffect.gameObject.SetActive (true);
		StartCoroutine(SmoothFadeCG(0, 1, 0.5f, txtEffect.GetComponent<CanvasGroup> ()));
		StartCoroutine (SmoothScaleRT(Vector3.one, Vector3.one * 1.3f, 0.75f, txtEffect));
		yield return new WaitForSeconds (0.75f);
		StartCoroutine (SmoothScaleRT(Vector3.one * 1.3f, Vector3.one, 0.75f, txtEffect));
		yield return new WaitForSeconds (0.25f);
		StartCoroutine(SmoothFadeCG(1, 0, 0.5f, txtEffect.GetComponent<CanvasGroup> ()));
		yield return new WaitForSeconds (0.5f);
		txtEffect.gameObject.SetActive (false);
	}

	#region SmoothFade
	/// <summary>
	/// Each frame adds deltaTime/seconds to t. SmoothStep clamps t, so the frame where t passes 1
	/// writes endpos exactly. With seconds = 0.5 at 60 fps, the loop runs about 31 frames.
	/// </summary>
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
