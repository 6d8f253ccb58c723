/*
 * Runs a two-player board game scene. It starts by collecting each player's name and gender, then
 * shows the chosen characters, an instructions panel and a progress bar. After that it alternates
 * turns through the Action coroutine. Each turn waits for the roulette, then reads the shared
 * state string to walk that player's character forward or back along boardPos, moving the camera
 * and the progress-bar marker with it. Wait flags (waitData, waitEnd, isMoveToPoint) link button
 * handlers and coroutines. The game ends when either index reaches 11 after player 2's turn.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class boardController : MonoBehaviour 
{																							
	/// <summary>
	/// Static handle assigned in Awake so other scripts can reach this controller; if several
	/// instances exist, the last one to wake wins.
	/// </summary>
	public static boardController BC;
	/// <summary>
	/// Board squares indexed by indexP1/indexP2; camPos, camPosBack and barPos are indexed with the
	/// same values, so each must be at least as long as the highest index a player can reach.
	/// </summary>
	public Transform[] boardPos;
	public GameObject kidM;
	public GameObject kidF;
	public GameObject adultM;
	public GameObject adultF;
	/// <summary>
	/// Chosen in UserData from the gender toggles; player 1 always uses a kid model and player 2 an
	/// adult model.
	/// </summary>
	GameObject selectedKid;
	GameObject selectedAdult;
	public CanvasGroup panelData;
	public Text txtData;
	public InputField nameInput;
	public Toggle genreM;
	public Toggle genreF;
	/// <summary>
	/// One flag shared by three successive waits in UserData (player 1 data, player 2 data,
	/// instructions); SetData sets it to release the current wait.
	/// </summary>
	bool waitData;
	/// <summary>
	/// Current board square of each player, starting at 0 and kept between 0 and boardPos.Length -
	/// 1 by Action.
	/// </summary>
	[HideInInspector]public int indexP1;
	[HideInInspector]public int indexP2;
	[Header("UI")]
	public Text txtTurn;
	/// <summary>
	/// Number of squares a player goes back on a "Back" result; Action subtracts it and clamps at
	/// 0.
	/// </summary>
	[HideInInspector]public int casillas;
	/// <summary>
	/// True while MoveToPoint walks a character; Action polls it before playing the reaction.
	/// </summary>
	bool isMoveToPoint;
	public GameObject exitBtn;
	[Header("End")]
	public CanvasGroup panelEnd;
	public Text txtEnd;
	/// <summary>
	/// Rotation captured from the kid model at setup and restored by MoveToPoint after any backward
	/// walk, for either character.
	/// </summary>
	Quaternion originRot;
	bool waitEnd;
	[Header("Ins")]
	public CanvasGroup panelIns;
	public AudioSource winAud;
	[Header("Camera Move")]
	public Transform cam;
	public Transform originCam;
	/// <summary>
	/// Camera poses per square: camPos frames forward moves and idle turns, camPosBack frames
	/// backward walks.
	/// </summary>
	public Transform[] camPos;
	public Transform[] camPosBack;
	[Header("Aud")]
	public AudioSource winMale;
	public AudioSource winFemale;
	public AudioSource loseMale;
	public AudioSource loseFemale;
	[Header("Progress Bar")]
	public CanvasGroup panelProgress;
	public RectTransform[] barPos;
	public RectTransform RTKidM;
	public RectTransform RTKidF;
	public RectTransform RTAdultM;
	public RectTransform RTAdultF;
	RectTransform RTSelectedKid;
	RectTransform RTSelectedAdult;
	/// <summary>
	/// True for the 5 seconds MoveSprite gives a marker slide; Action itself does not wait on it.
	/// </summary>
	[HideInInspector]public bool isMoveSprite;
	[Header("Logo")]
	public GameObject logoM;
	[Header("Data")]
	public string player1Name = "Jugador 1";
	public string player2Name = "Jugador 2";
	/// <summary>
	/// Action reads this once the roulette's isInQuest goes false: "Move", "Back", or any other
	/// value, which is treated as a failed turn.
	/// </summary>
	[HideInInspector]public string state = string.Empty;
	[HideInInspector]public bool isP1 = true;

	void Awake()
	{
		BC = this;
	}

	void Start()
	{
		WrapperUserData();
	}

	/// <summary>
	/// Reloading the active scene restarts the whole flow from Start and UserData.
	/// </summary>
	public void Exit()
	{
		aud.A.WrapperPlayAud();
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void WrapperUserData()
	{
		StartCoroutine(UserData());	
	}
	/// <summary>
	/// Collects both players' data in sequence, then reveals the models, waits for the instructions
	/// panel to be dismissed and starts player 1's turn.
	/// </summary>
	IEnumerator UserData()
	{
		panelData.gameObject.SetActive(true);
		txtData.text = "Jugador 1";
		main.M.WrapperShowWindow(panelData.GetComponent<RectTransform>());
		yield return new WaitForSeconds(1);
		voiceController.VC.WrapperPlayVoice(4);
		// Reset right before polling, so a press registered earlier, during the one-second wait,
		// does not end this wait.
		waitData = false;
		while(!waitData)yield return 0;
		player1Name = nameInput.text;
		// Only genreM is tested; CheckData has already ensured one toggle is on, so "else" means
		// the female toggle.
		if(genreM.isOn)
		{
			selectedKid = kidM;
			RTSelectedKid = RTKidM;
		}
		else
		{
			selectedKid = kidF;
			RTSelectedKid = RTKidF;
		}
		panelData.gameObject.SetActive(false);
		// Clears the input and both toggles so player 2's entry starts empty.
		nameInput.text = string.Empty;
		genreM.isOn = false;
		genreF.isOn = false;
		panelData.gameObject.SetActive(true);
		txtData.text = "Jugador 2";
		main.M.WrapperShowWindow(panelData.GetComponent<RectTransform>());
		yield return new WaitForSeconds(1);
		voiceController.VC.WrapperPlayVoice(5);
		waitData = false;
		while(!waitData)yield return 0;
		if(exitBtn)
		{
			exitBtn.SetActive(true);
		}
		player2Name = nameInput.text;
		if(genreM.isOn)
		{
			selectedAdult = adultM;
			RTSelectedAdult = RTAdultM;
		}
		else
		{
			selectedAdult = adultF;
			RTSelectedAdult = RTAdultF;
		}
		selectedKid.SetActive(true);
		selectedAdult.SetActive(true);
		RTSelectedKid.gameObject.SetActive(true);
		RTSelectedAdult.gameObject.SetActive(true);
		// Stored now because the model has not yet moved.
		originRot = selectedKid.transform.rotation;
		panelData.gameObject.SetActive(false);
		logoM.SetActive(true);
		yield return 0;
		panelIns.gameObject.SetActive(true);
		main.M.WrapperShowWindow(panelIns.GetComponent<RectTransform>());
		yield return new WaitForSeconds(1);
		voiceController.VC.WrapperPlayVoice(52);
		waitData = false;
		while(!waitData)yield return 0;
		panelIns.gameObject.SetActive(false);
		voiceController.VC.WrapperSetPrudence(false);
		yield return 0;
		panelProgress.gameObject.SetActive(true);
		WrapperAction(true);
	}

	/// <summary>
	/// Releases the current UserData wait only when a name is typed and a gender chosen, and
	/// ignores presses while a voice line plays or a window is being shown.
	/// </summary>
	public void SetData()
	{
		if(!CheckData())return;
		if(voiceController.VC.isVoice || main.M.isShowWin)return;
		aud.A.WrapperPlayAud();
		waitData = true;
	}

	/// <summary>
	/// Keeps the two gender toggles mutually exclusive: index 0 is the male toggle, any other value
	/// the female one. Turning one on clears the other.
	/// </summary>
	public void SetGenre(int ind)
	{
		if(ind == 0)
		{
			if(genreM.isOn)genreF.isOn = false;
		}
		else
		{
			if(genreF.isOn)genreM.isOn = false;
		}
	}

	bool CheckData()
	{
		if(nameInput.text != string.Empty)
		{
			if(genreM.isOn || genreF.isOn)return true;
		}
		return false;
	}

	public void WrapperAction(bool p)
	{
		StartCoroutine(Action(p));
	}
	/// <summary>
	/// One turn for player 1 (p true) or player 2. The 1.5-second wait matches SplashTurn's length,
	/// so the roulette rises after the turn banner is gone.
	/// </summary>
	IEnumerator Action(bool p)
	{
		isP1 = p;
		if(p)StartCoroutine(SplashTurn(player1Name));
		else StartCoroutine(SplashTurn(player2Name));
		yield return new WaitForSeconds(1.5f);
		rouletteController.RC.WrapperUpRoulette();
		voiceController.VC.WrapperPlayVoice(7);
		yield return 0;
		while(rouletteController.RC.isInQuest)yield return 0;
		if(state == "Move")
		{
			if(p)
			{
				// One square per move, capped at the last board index; with 12 entries in boardPos
				// the index stops at 11.
				if(indexP1 < boardPos.Length -1)indexP1++;
				StartCoroutine(SmoothMove(cam.position,camPos[indexP1].position,1,cam));
				StartCoroutine(SmoothRot(cam.rotation,camPos[indexP1].rotation,1,cam));
				StartCoroutine(MoveToPoint(selectedKid,true,indexP1));
				WrapperMoveSprite("Kid");
			}
			else
			{
				if(indexP2 < boardPos.Length -1)indexP2++;
				StartCoroutine(SmoothMove(cam.position,camPos[indexP2].position,1,cam));
				StartCoroutine(SmoothRot(cam.rotation,camPos[indexP2].rotation,1,cam));
				StartCoroutine(MoveToPoint(selectedAdult,true,indexP2));
				WrapperMoveSprite("Adult");
			}
			yield return 0;
			while(isMoveToPoint)yield return 0;
			rouletteController.RC.EffectStars();
			if(p)
			{
				if(selectedKid == kidM)winMale.Play();
				else winFemale.Play();
				selectedKid.GetComponent<Animator>().Play("Cheer");
			}
			else
			{
				if(selectedAdult == adultM)winMale.Play();
				else winFemale.Play();
				selectedAdult.GetComponent<Animator>().Play("Cheer");
			}
			yield return new WaitForSeconds(2.3f);
		}
		else if(state == "Back")
		{
			if(p)
			{
				// The index before moving back decides whether the character walks at all.
				int last = indexP1;
				if(indexP1 > 0)
				{
					// Example: indexP1 = 2 and casillas = 3 gives -1, clamped to 0; a player
					// already at 0 stays there.
					indexP1 -= casillas;
					if(indexP1 < 0)indexP1 = 0;
				}
				StartCoroutine(SmoothMove(cam.position,camPosBack[indexP1].position,1,cam));
				StartCoroutine(SmoothRot(cam.rotation,camPosBack[indexP1].rotation,1,cam));
				// A player who started at square 0 does not move, so the camera only frames the
				// current square for one second.
				if(last != 0)
				{
					StartCoroutine(SmoothMove(cam.position,camPosBack[indexP1].position,1,cam));
					StartCoroutine(SmoothRot(cam.rotation,camPosBack[indexP1].rotation,1,cam));
					StartCoroutine(MoveToPoint(selectedKid,false,indexP1));
					WrapperMoveSprite("Kid");
				}
				else
				{
					StartCoroutine(SmoothMove(cam.position,camPos[indexP1].position,1,cam));
					StartCoroutine(SmoothRot(cam.rotation,camPos[indexP1].rotation,1,cam));
					yield return new WaitForSeconds(1);
				}
			}
			else
			{
				int last = indexP2;
				if(indexP2 > 0)
				{
					indexP2 -= casillas;
					if(indexP2 < 0)indexP2 = 0;
				}
				if(last != 0)
				{
					StartCoroutine(SmoothMove(cam.position,camPosBack[indexP2].position,1,cam));
					StartCoroutine(SmoothRot(cam.rotation,camPosBack[indexP2].rotation,1,cam));
					StartCoroutine(MoveToPoint(selectedAdult,false,indexP2));
					WrapperMoveSprite("Adult");

				}
				else
				{
					StartCoroutine(SmoothMove(cam.position,camPos[indexP2].position,1,cam));
					StartCoroutine(SmoothRot(cam.rotation,camPos[indexP2].rotation,1,cam));
					yield return new WaitForSeconds(1);
				}
			}
			yield return 0;
			while(isMoveToPoint)yield return 0;
			if(p)
			{
				if(selectedKid == kidM)loseMale.Play();
				else loseFemale.Play();
				selectedKid.GetComponent<Animator>().Play("Upset");
			}
			else
			{
				if(selectedAdult == adultM)loseMale.Play();
				else loseFemale.Play();
				selectedAdult.GetComponent<Animator>().Play("Upset");
			}
			yield return new WaitForSeconds(3);
			loseFemale.Stop();
		}
		else
		{
			// Any state other than "Move" or "Back" leaves the index unchanged and plays the upset
			// reaction at the current square.
			if(p)
			{
				StartCoroutine(SmoothMove(cam.position,camPos[indexP1].position,1,cam));
				StartCoroutine(SmoothRot(cam.rotation,camPos[indexP1].rotation,1,cam));
				yield return new WaitForSeconds(1);
			}
			else
			{
				StartCoroutine(SmoothMove(cam.position,camPos[indexP2].position,1,cam));
				StartCoroutine(SmoothRot(cam.rotation,camPos[indexP2].rotation,1,cam));
				yield return new WaitForSeconds(1);
			}
			if(p)
			{
				if(selectedKid == kidM)loseMale.Play();
				else loseFemale.Play();
				selectedKid.GetComponent<Animator>().Play("Upset");
			}
			else
			{
				if(selectedAdult == adultM)loseMale.Play();
				else loseFemale.Play();
				selectedAdult.GetComponent<Animator>().Play("Upset");
			}
			yield return new WaitForSeconds(3);
		}
		// The camera returns to its overview pose before the next turn starts.
		StartCoroutine(SmoothMove(cam.position,originCam.position,1,cam));
		StartCoroutine(SmoothRot(cam.rotation,originCam.rotation,1,cam));
		yield return new WaitForSeconds(1);
		// Turns alternate by each Action starting a new one. The end check runs only after player
		// 2's turn, so player 2 still plays once after player 1 reaches 11.
		if(p)WrapperAction(false);
		else
		{
			if(indexP1 == 11 || indexP2 == 11)WrapperCheckEnd();
			else WrapperAction(true);
		}
	}

	public void WrapperMoveSprite(string p)
	{
		StartCoroutine(MoveSprite(p));
	}
	/// <summary>
	/// Slides the current player's marker to the bar slot matching their index over 5 seconds.
	/// </summary>
	IEnumerator MoveSprite(string p)
	{
		isMoveSprite = true;
		if(p == "Kid")
		{
			Vector3 endpos = barPos[indexP1].localPosition;
			// The kid marker is offset 17 units along the slot's right axis and the adult marker
			// 17 the other way, so both can share a slot side by side.
			endpos += barPos[indexP1].right * 17;
			endpos.z = 0;
			StartCoroutine(SmoothMoveRT(RTSelectedKid.localPosition,endpos,5,RTSelectedKid));
		}
		else if(p == "Adult")
		{
			Vector3 endpos = barPos[indexP2].localPosition;
			endpos -= barPos[indexP2].right * 17;
			endpos.z = 0;
			StartCoroutine(SmoothMoveRT(RTSelectedAdult.localPosition,endpos,5,RTSelectedAdult));
		}
		yield return new WaitForSeconds(5);
		isMoveSprite = false;
	}
	
	void WrapperCheckEnd()
	{
		StartCoroutine(CheckEnd());
	}
	/// <summary>
	/// Shows the winner panel, then waits for SetEnd before reloading the scene to start a new
	/// game.
	/// </summary>
	IEnumerator CheckEnd()
	{
		winAud.Play();
		panelEnd.gameObject.SetActive(true);
		// If both indexes are 11, player 1's name is the one shown.
		if(indexP1 == 11)txtEnd.text = player1Name;
		else if(indexP2 == 11)txtEnd.text = player2Name;
		main.M.WrapperShowWindow(panelEnd.GetComponent<RectTransform>());
		yield return new WaitForSeconds(1);
		voiceController.VC.WrapperPlayVoice(21);
		waitEnd = true;
		while(waitEnd)yield return 0;
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void SetEnd()
	{
		aud.A.WrapperPlayAud();
		waitEnd = false;
	}

	/// <summary>
	/// Walks a character to a square with its NavMeshAgent while easing its rotation toward the
	/// agent's steering target. It clears isMoveToPoint when done; d false marks a backward walk.
	/// </summary>
	IEnumerator MoveToPoint(GameObject toMove, bool d, int ind)
	{
		Vector3 pos = boardPos[ind].position;
		if(toMove == selectedKid)
		{
			// The kid stops 0.8 units to its own left of the square and the adult 0.8 to its
			// right, so both fit on one square; y keeps the character's current height.
			pos -= selectedKid.transform.right * 0.8f;
			pos.y = selectedKid.transform.position.y;
		}
		else
		{
			pos += selectedAdult.transform.right * 0.8f;
			pos.y = selectedAdult.transform.position.y;
		}
		isMoveToPoint = true;
		toMove.GetComponent<Animator>().SetFloat("Speed",2);
		toMove.GetComponent<UnityEngine.AI.NavMeshAgent>().destination = pos;
		float dist = Vector3.Distance(toMove.transform.position,pos);
		// Scratch transform used only to compute a LookAt rotation, destroyed after the loop.
		Transform temp = new GameObject("Temp").transform;
		// Arrival counts within 0.3 units of the target point.
		while(dist > 0.3f)
		{
			temp.position = toMove.transform.position;
			temp.rotation = toMove.transform.rotation;
			temp.LookAt(toMove.GetComponent<UnityEngine.AI.NavMeshAgent>().steeringTarget);
			toMove.transform.rotation = Quaternion.Lerp(toMove.transform.rotation,temp.rotation,Time.deltaTime * 10);

			yield return 0;
			dist = Vector3.Distance(toMove.transform.position,pos);
		}
		Destroy(temp.gameObject);
		toMove.GetComponent<Animator>().SetFloat("Speed",0);
		toMove.GetComponent<UnityEngine.AI.NavMeshAgent>().Stop();
		toMove.GetComponent<Collider>().enabled = true;
		// After walking back, the character turns to originRot over 0.5 seconds before the move
		// counts as finished.
		if(!d)
		{
			StartCoroutine(SmoothRot(toMove.transform.rotation,originRot,0.5f,toMove.transform));
			yield return new WaitForSeconds(0.5f);
		}
		isMoveToPoint = false;
	}

	/// <summary>
	/// Timeline: fade in 0–0.5 s, scale up 0–0.75 s, scale down 0.75–1.5 s, fade out 1.0–1.5 s,
	/// then the banner is hidden at 1.5 s.
	/// </summary>
	IEnumerator SplashTurn(string t)
	{
		txtTurn.text = "Turno de "+t;
		txtTurn.gameObject.SetActive(true);
		StartCoroutine(SmoothFadeCG(0,1,0.5f,txtTurn.GetComponent<CanvasGroup>()));
		StartCoroutine(SmoothScaleRT(Vector3.one,Vector3.one * 1.3f,0.75f,txtTurn.GetComponent<RectTransform>()));
		yield return new WaitForSeconds(0.75f);
		StartCoroutine(SmoothScaleRT(Vector3.one * 1.3f,Vector3.one,0.75f,txtTurn.GetComponent<RectTransform>()));
		yield return new WaitForSeconds(0.25f);
		StartCoroutine(SmoothFadeCG(1,0,0.5f,txtTurn.GetComponent<CanvasGroup>()));
		yield return new WaitForSeconds(0.5f);
		txtTurn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Same banner animation as SplashTurn, showing the given text as is.
	/// </summary>
	public void WrapperSplashGame(string t)
	{
		StartCoroutine(SplashGame(t));
	}
	IEnumerator SplashGame(string t)
	{
		txtTurn.text = t;
		txtTurn.gameObject.SetActive(true);
		StartCoroutine(SmoothFadeCG(0,1,0.5f,txtTurn.GetComponent<CanvasGroup>()));
		StartCoroutine(SmoothScaleRT(Vector3.one,Vector3.one * 1.3f,0.75f,txtTurn.GetComponent<RectTransform>()));
		yield return new WaitForSeconds(0.75f);
		StartCoroutine(SmoothScaleRT(Vector3.one * 1.3f,Vector3.one,0.75f,txtTurn.GetComponent<RectTransform>()));
		yield return new WaitForSeconds(0.25f);
		StartCoroutine(SmoothFadeCG(1,0,0.5f,txtTurn.GetComponent<CanvasGroup>()));
		yield return new WaitForSeconds(0.5f);
		txtTurn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shared pattern of the Smooth helpers: t grows by deltaTime/seconds each frame, and
	/// SmoothStep clamps it. The last pass, with t above 1, therefore writes exactly the end value.
	/// For example, seconds = 0.5 at 60 fps takes about 30 frames.
	/// </summary>
	IEnumerator SmoothFadeCG(float startpos, float endpos, float seconds,CanvasGroup cg) 
	{
	    float t = 0;
	    while (t <= 1.0) 
	    {
	    	t += Time.deltaTime / seconds;
	    	cg.alpha = Mathf.Lerp(startpos,endpos,Mathf.SmoothStep(0,1,t));
	    	yield return 0;
	    }
	}

	IEnumerator SmoothMoveRT(Vector3 startpos, Vector3 endpos, float seconds,RectTransform rt) 
	{
	    float t = 0;
	    while (t <= 1.0) 
	    {
	    	t += Time.deltaTime / seconds;
	    	rt.localPosition = Vector3.Lerp(startpos,endpos,Mathf.SmoothStep(0,1,t));
	    	yield return 0;
	    }
	}

	IEnumerator SmoothScaleRT(Vector3 startpos, Vector3 endpos, float seconds,RectTransform rt) 
	{
	    float t = 0;
	    while (t <= 1.0) 
	    {
	    	t += Time.deltaTime / seconds;
	    	rt.localScale = Vector3.Lerp(startpos,endpos,Mathf.SmoothStep(0,1,t));
	    	yield return 0;
	    }
	}

	IEnumerator SmoothMove(Vector3 startpos, Vector3 endpos, float seconds,Transform trans) 
	{
	    float t = 0;
	    while (t <= 1.0) 
	    {
	    	t += Time.deltaTime / seconds;
	    	trans.position = Vector3.Lerp(startpos,endpos,Mathf.SmoothStep(0,1,t));
	    	yield return 0;
	    }
	}

	IEnumerator SmoothRot(Quaternion startpos, Quaternion endpos, float seconds,Transform trans) 
	{
	    float t = 0;
	    while (t <= 1.0) 
	    {
	    	t += Time.deltaTime / seconds;
	    	trans.rotation = Quaternion.Lerp(startpos,endpos,Mathf.SmoothStep(0,1,t));
	    	yield return 0;
	    }
	}
}
