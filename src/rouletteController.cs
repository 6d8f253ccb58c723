/*
 * Runs the roulette round of a board game. A downward mouse drag over the wheel becomes a spin
 * strength for SpinWheel. The pointer then reports the slot and letter it landed on through
 * SetPointerSelected, and WrapperShowResult plays a particle effect followed by one of three
 * outcomes. Slot 0 asks a random multiple-choice question; slot 1 hands a spoken challenge to the
 * other player, with an optional 30-second timer and a star rating; slot 2 sends the current
 * player back. Each outcome ends by writing state (and casillas for slot 2) into
 * boardController.BC. The flags isQuest, isInEffect and isPlayChal are shared between coroutines
 * and button handlers, so input stays blocked while a step is still running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class rouletteController : MonoBehaviour {
  /// <summary>
  /// Set in Awake to the last instance awakened, so other scripts can reach this controller as
  /// rouletteController.RC.
  /// </summary>
  public static rouletteController RC;
  /// <summary>
  /// Toggled through SetOver; Update only reads the mouse while this is true.
  /// </summary>
  bool isOver;
  public RectTransform roulette;
  bool isStoping;
  [HideInInspector]
  public int selected;
  public CanvasGroup panel;
  public Quest[] allQuest;
  /// <summary>
  /// Outcome chosen by the pointer: 0 question, 1 challenge, 2 go back, as dispatched in
  /// ShowResult.
  /// </summary>
  int selectedSlot;
  int selectedQuest;
  public Text questTxt;
  public Text[] ansTxt;
  public CanvasGroup correctAns;
  public CanvasGroup wrongAns;
  public CanvasGroup correctAnsR;
  public CanvasGroup wrongAnsR;
  /// <summary>
  /// True while a question panel is open. It blocks wheel dragging in Update and pointer changes in
  /// SetPointerSelected until SetAnswer clears it.
  /// </summary>
  bool isQuest;
  public GameObject parentBacks;
  GameObject[] backs;
  bool stopB;
  public GameObject parentBacksL;
  GameObject[] backsL;
  public GameObject parentLights;
  GameObject[] lights;
  bool stopL;
  public GameObject parentLetters;
  Text[] letters;
  public Collider needle;
  /// <summary>
  /// Index of the highlighted letter, shared by backsL, backs and letters.
  /// </summary>
  int selectedE;
  public Color letterOrigin;
  public Transform[] effectsL;
  public AudioSource[] auds;
  [HideInInspector]
  public bool isInEffect;
  public Blur B;

  [Header("Extras")]
  public RectTransform rouletteMove;
  public RectTransform rouletteUp;
  public RectTransform rouletteDown;
  public RectTransform[] ansRT;
  public RectTransform[] upAnsRT;
  public RectTransform downAnsRT;
  bool oneUp;
  [HideInInspector]
  public bool isInQuest;

  [Header("Challenge")]
  public string[] challenges;
  public AudioSource[] chalAud;
  bool isPlayChal;
  public CanvasGroup panelGive;
  public Text txtGive;
  public CanvasGroup panelChal;
  public Text txtChal;
  public CanvasGroup panelRate;
  public Text txtRate;
  public Image[] stars;
  public Sprite selStar, unSelStar;

  [Header("Timer")]
  public CanvasGroup panelTimer;
  public Text txtTimer;
  bool waitTimer;
  /// <summary>
  /// Runs before Start on every object, so RC is set before other scripts use it in their Start
  /// methods.
  /// </summary>
  void Awake() {
    RC = this;
  }
  void Start() {
    // GetComponentsInChildren returns hierarchy order and includes inactive children because of
    // the true argument. If the parent itself carries an Image, it becomes entry 0 and shifts
    // every index by one.
    var temp = parentBacks.GetComponentsInChildren<Image>(true);
    backs = new GameObject[temp.Length];
    for (int i = 0; i < temp.Length; i++) {
      backs[i] = temp[i].gameObject;
    }
    temp = parentBacksL.GetComponentsInChildren<Image>(true);
    backsL = new GameObject[temp.Length];
    for (int i = 0; i < temp.Length; i++) {
      backsL[i] = temp[i].gameObject;
    }
    temp = parentLights.GetComponentsInChildren<Image>(true);
    lights = new GameObject[temp.Length];
    for (int i = 0; i < temp.Length; i++) {
      lights[i] = temp[i].gameObject;
    }
    // letters is indexed with the same values as backs and backsL, so it needs at least as many
    // entries as backs in the same order.
    var temp1 = parentLetters.GetComponentsInChildren<Text>(true);
    letters = new Text[temp1.Length];
    for (int i = 0; i < temp1.Length; i++) {
      letters[i] = temp1[i];
    }
  }
  public void SetNeedle(bool n) {
    if (n) {
      needle.enabled = true;
    } else
      needle.enabled = false;
  }
  /// <summary>
  /// Runs a single lit chaser from the last light down to the first, 0.2 s per step. With 4 lights
  /// the order is 3, 2, 1, 0, then 3 again, each step switching off the light lit just before.
  /// </summary>
  IEnumerator LightEffect() {
    parentLights.SetActive(true);
    while (!stopL) {
      for (int i = lights.Length - 1; i >= 0; i--) {
        // Once stopL is set, the remaining iterations are skipped without yielding. The for loop
        // finishes in the same frame and the while exits, so the stop takes effect within one 0.2
        // s step.
        if (stopL)
          continue;
        if (i == lights.Length - 1) {
          lights[0].SetActive(false);
          lights[i].SetActive(true);
        } else {
          lights[i + 1].SetActive(false);
          lights[i].SetActive(true);
        }
        yield return new WaitForSeconds(0.2f);
      }
    }
    for (int i = 0; i < lights.Length; i++)
      lights[i].SetActive(false);
    parentLights.SetActive(false);
    // Reset here so the next StartCoroutine(LightEffect()) is not stopped immediately.
    stopL = false;
  }
  /// <summary>
  /// Loops a two-phase pattern until stopB is set. First comes four rounds of even and odd backs
  /// blinking alternately, 0.2 s each, about 1.6 s. Then one back at a time runs forward through
  /// the list. A letter turns white whenever its back is on and returns to letterOrigin when it
  /// goes off.
  /// </summary>
  IEnumerator BackEffect() {
    parentBacks.SetActive(true);
    while (!stopB) {
      for (int k = 0; k < 4; k++) {
        for (int i = 0; i < backs.Length; i++) {
          if (stopB)
            continue;
          if (i % 2 == 0) {
            backs[i].SetActive(true);
            letters[i].color = Color.white;
          } else {
            letters[i].color = letterOrigin;
            backs[i].SetActive(false);
          }
        }
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < backs.Length; i++) {
          if (stopB)
            continue;
          if (i % 2 != 0) {
            backs[i].SetActive(true);
            letters[i].color = Color.white;
          } else {
            letters[i].color = letterOrigin;
            backs[i].SetActive(false);
          }
        }
        yield return new WaitForSeconds(0.2f);
      }
      for (int i = 0; i < backs.Length; i++) {
        if (stopB)
          continue;
        if (i == 0) {
          // At i == 0 the piece lit last by the previous pass, index Length-1, is turned off. For
          // every other i the one just before is turned off.
          backs[backs.Length - 1].SetActive(false);
          letters[backs.Length - 1].color = letterOrigin;
        } else {
          backs[i - 1].SetActive(false);
          letters[i - 1].color = letterOrigin;
        }
        backs[i].SetActive(true);
        letters[i].color = Color.white;
        yield return new WaitForSeconds(0.2f);
      }
      // Clears the last piece so the next round of blinking starts from a blank row.
      backs[backs.Length - 1].SetActive(false);
      letters[backs.Length - 1].color = letterOrigin;
    }
    for (int i = 0; i < backs.Length; i++) {
      backs[i].SetActive(false);
      letters[i].color = letterOrigin;
    }
    parentBacks.SetActive(false);
    // Reset for the same reason as stopL in LightEffect.
    stopB = false;
  }
  /// <summary>
  /// Only raises the flags. Each effect coroutine notices them at its next check and then clears
  /// its own pieces and flag.
  /// </summary>
  public void StopEffects() {
    stopB = true;
    stopL = true;
  }
  public void SetOver(bool o) {
    isOver = o;
  }
  Vector3 lastPos = Vector3.zero;
  int selChallenge = -1;
  void Update() {
    // No drag spin is allowed while a question is open, the wheel is already turning, or a landing
    // effect is playing.
    if (isQuest || SpinWheel.SW.spinning || isInEffect)
      return;
    if (Input.GetMouseButtonDown(0) && isOver) {
      // lastPos is only set on the press, so the difference below is the total drag since the
      // press, not the movement of one frame.
      lastPos = Input.mousePosition;
    } else if (Input.GetMouseButton(0) && isOver) {
      var variacion = Input.mousePosition - lastPos;
      // Only a downward drag (negative y) spins. Its size in pixels is clamped to 5, so a 12-pixel
      // drag passes 5 and a 3-pixel drag passes 3. The call repeats every frame while the button
      // is held.
      if (variacion.y < 0) {
        int giros = (int)Mathf.Abs(variacion.y);
        if (giros > 5)
          giros = 5;
        SpinWheel.SW.WrapperSpinTheWheel(giros);
      }
    }
  }
  /// <summary>
  /// The pointer reports both the outcome slot and the letter index. The previous letter is
  /// remembered so its highlight can be switched off.
  /// </summary>
  public void SetPointerSelected(int ind, int ind2) {
    if (isQuest)
      return;
    var last = selectedE;
    selectedSlot = ind;
    selectedE = ind2;
    SetSelected(selectedE, last);
  }
  /// <summary>
  /// Marks the letter the pointer stopped on. One particle effect appears at its position; after a
  /// second ten more are scattered around it, then input is released another second later. Slot 1
  /// uses effectsL[12] here, while InsEffectG and InsEffectR use entries 13 and 14 in the same way.
  /// </summary>
  IEnumerator InsEffectL(int ind) {
    isInEffect = true;
    auds[1].Play();
    Instantiate(effectsL[12], letters[ind].transform.position, effectsL[12].rotation);
    yield return new WaitForSeconds(1f);
    auds[2].Play();
    for (int i = 0; i < 10; i++) {
      var pos = letters[ind].transform.position;
      // Even steps push the effect right and down by up to one unit, odd steps left and up. The
      // ten copies therefore alternate between two opposite quadrants around the letter.
      if (i % 2 == 0) {
        float rnd = Random.Range(0f, 1f);
        pos += letters[ind].transform.right * rnd;
      } else {
        float rnd = Random.Range(-1f, 0f);
        pos += letters[ind].transform.right * rnd;
      }
      if (i % 2 == 0) {
        float rnd = Random.Range(-1f, 0f);
        pos += letters[ind].transform.up * rnd;
      } else {
        float rnd = Random.Range(0f, 1f);
        pos += letters[ind].transform.up * rnd;
      }
      // Moves each copy 0.1 units against the letter's forward direction.
      pos -= letters[ind].transform.forward * 0.1f;
      Instantiate(effectsL[12], pos, effectsL[12].rotation);
    }
    yield return new WaitForSeconds(1f);
    isInEffect = false;
  }
  IEnumerator InsEffectG(int ind) {
    isInEffect = true;
    auds[1].Play();
    Instantiate(effectsL[13], letters[ind].transform.position, effectsL[13].rotation);
    yield return new WaitForSeconds(1f);
    auds[2].Play();
    for (int i = 0; i < 10; i++) {
      var pos = letters[ind].transform.position;
      if (i % 2 == 0) {
        float rnd = Random.Range(0f, 1f);
        pos += letters[ind].transform.right * rnd;
      } else {
        float rnd = Random.Range(-1f, 0f);
        pos += letters[ind].transform.right * rnd;
      }
      if (i % 2 == 0) {
        float rnd = Random.Range(-1f, 0f);
        pos += letters[ind].transform.up * rnd;
      } else {
        float rnd = Random.Range(0f, 1f);
        pos += letters[ind].transform.up * rnd;
      }
      pos -= letters[ind].transform.forward * 0.1f;
      Instantiate(effectsL[13], pos, effectsL[13].rotation);
    }
    yield return new WaitForSeconds(1f);
    isInEffect = false;
  }
  IEnumerator InsEffectR(int ind) {
    isInEffect = true;
    auds[1].Play();
    Instantiate(effectsL[14], letters[ind].transform.position, effectsL[14].rotation);
    yield return new WaitForSeconds(1f);
    auds[2].Play();
    for (int i = 0; i < 10; i++) {
      var pos = letters[ind].transform.position;
      if (i % 2 == 0) {
        float rnd = Random.Range(0f, 1f);
        pos += letters[ind].transform.right * rnd;
      } else {
        float rnd = Random.Range(-1f, 0f);
        pos += letters[ind].transform.right * rnd;
      }
      if (i % 2 == 0) {
        float rnd = Random.Range(-1f, 0f);
        pos += letters[ind].transform.up * rnd;
      } else {
        float rnd = Random.Range(0f, 1f);
        pos += letters[ind].transform.up * rnd;
      }
      pos -= letters[ind].transform.forward * 0.1f;
      Instantiate(effectsL[14], pos, effectsL[14].rotation);
    }
    yield return new WaitForSeconds(1f);
    isInEffect = false;
  }
  /// <summary>
  /// Same scatter as the letter effects, but within ±0.3 units around the correct-answer panel and
  /// with z lowered by 10.
  /// </summary>
  public void EffectStars() {
    auds[2].Play();
    for (int i = 0; i < 10; i++) {
      var pos = correctAns.transform.position;
      pos.z -= 10f;
      if (i % 2 == 0) {
        float rnd = Random.Range(0f, 0.3f);
        pos += correctAns.transform.right * rnd;
      } else {
        float rnd = Random.Range(-0.3f, 0f);
        pos += correctAns.transform.right * rnd;
      }
      if (i % 2 == 0) {
        float rnd = Random.Range(-0.3f, 0f);
        pos += correctAns.transform.up * rnd;
      } else {
        float rnd = Random.Range(0f, 0.3f);
        pos += correctAns.transform.up * rnd;
      }
      Instantiate(effectsL[12], pos, effectsL[12].rotation);
    }
  }
  public void SetSelected(int act, int last) {
    // Called with act equal to last when the pointer stays on the same letter. The click sound and
    // highlight swap happen only on a real change.
    if (act == last)
      return;
    auds[0].Play();
    parentBacksL.SetActive(true);
    parentLights.SetActive(true);
    backsL[last].SetActive(false);
    backsL[act].SetActive(true);
  }
  public void UnSetSelected() {
    // Needs selectedE still set from the last SetPointerSelected, since only that highlight is
    // switched off.
    backsL[selectedE].SetActive(false);
    parentBacksL.SetActive(false);
    parentLights.SetActive(false);
  }
  public void WrapperShowResult() {
    StartCoroutine(ShowResult());
  }
  /// <summary>
  /// The landing effect started first lasts two seconds, matching the following wait. Only then
  /// does the roulette slide down and the chosen outcome begin. A selectedSlot outside 0 to 2 plays
  /// no effect and no outcome.
  /// </summary>
  IEnumerator ShowResult() {
    switch (selectedSlot) {
      case 0:
      StartCoroutine(InsEffectG(selectedE));
      break;
      case 1:
      StartCoroutine(InsEffectL(selectedE));
      break;
      case 2:
      StartCoroutine(InsEffectR(selectedE));
      break;
    }
    yield return new WaitForSeconds(2f);
    WrapperDownRoulette();
    yield return new WaitForSeconds(0.5f);
    switch (selectedSlot) {
      case 0:
      voiceController.VC.WrapperPlayVoice(54);
      boardController.BC.WrapperSplashGame("Pregunta");
      yield return new WaitForSeconds(1.5f);
      // Any question in allQuest can be picked again on a later spin. Its index is kept in
      // selectedQuest so SetAnswer can check the answer.
      int ind = Random.Range(0, allQuest.Length);
      selectedQuest = ind;
      isQuest = true;
      questTxt.text = allQuest[ind].question;
      // Answer buttons start hidden, and their texts are filled for the current question. Slots
      // beyond the question's answer count stay hidden.
      for (int i = 0; i < ansTxt.Length; i++) {
        if (i < allQuest[ind].answers.Length) {
          ansTxt[i].transform.parent.gameObject.SetActive(false);
          ansTxt[i].text = allQuest[ind].answers[i];
        } else {
          ansTxt[i].transform.parent.gameObject.SetActive(false);
        }
      }
      for (int i = 0; i < ansTxt.Length; i++) {
        if (i < allQuest[ind].answers.Length) {
          // Each used answer starts at downAnsRT's position so it can slide up to its own upAnsRT
          // slot when revealed.
          ansRT[i].localPosition = downAnsRT.localPosition;
        }
      }
      panel.gameObject.SetActive(true);
      B.enabled = true;
      main.M.WrapperShowWindow(panel.GetComponent<RectTransform>());
      yield return new WaitForSeconds(1f);
      voiceController.VC.WrapperPlayVoice(16);
      // Polling of isVoice starts a frame after the voice is requested. The question audio then
      // waits for that voice line to finish.
      yield return 0;
      while (voiceController.VC.isVoice)
        yield return 0;
      allQuest[ind].questAud.Play();
      yield return new WaitForSeconds(allQuest[ind].questAud.clip.length);
      // Answers are revealed one at a time: each slides and fades in over 0.5 s while its
      // recording plays. The next waits until that recording has stopped plus half a second.
      // ansRT, upAnsRT and ansAud need an entry for every answer shown.
      for (int i = 0; i < ansTxt.Length; i++) {
        if (i < allQuest[ind].answers.Length) {
          ansTxt[i].transform.parent.gameObject.SetActive(true);
          StartCoroutine(SmoothMoveRT(downAnsRT.localPosition, upAnsRT[i].localPosition, 0.5f, ansRT[i]));
          StartCoroutine(SmoothFadeCG(0f, 1f, 0.5f, ansRT[i].GetComponent<CanvasGroup>()));
          allQuest[ind].ansAud[i].Play();
          yield return new WaitForSeconds(0.5f);
          while (allQuest[ind].ansAud[i].isPlaying)
            yield return 0;
          yield return new WaitForSeconds(0.5f);
        }
      }
      break;
      case 1:
      voiceController.VC.WrapperPlayVoice(53);
      boardController.BC.WrapperSplashGame("Reto");
      yield return new WaitForSeconds(1.5f);
      panelGive.gameObject.SetActive(true);
      // The challenge is given to the player whose turn it is not: when isP1 is true the message
      // names player2.
      if (boardController.BC.isP1) {
        txtGive.text = "Dale el juego a " + boardController.BC.player2Name;
      } else {
        txtGive.text = "Dale el juego a " + boardController.BC.player1Name;
      }
      main.M.WrapperShowWindow(panelGive.GetComponent<RectTransform>());
      yield return new WaitForSeconds(1f);
      voiceController.VC.WrapperPlayVoice(44);
      break;
      case 2:
      // The branches below replace this value with 4 when the current player's board index is 0,
      // and with 1 otherwise. So this path either says to move back one square or says the turn is
      // lost.
      int rndC = Random.Range(1, 4);
      if (boardController.BC.isP1) {
        if (boardController.BC.indexP1 == 0) {
          rndC = 4;
        } else {
          rndC = 1;
        }
      } else {
        if (boardController.BC.indexP2 == 0) {
          rndC = 4;
        } else {
          rndC = 1;
        }
      }
      if (rndC == 1) {
        voiceController.VC.WrapperPlayVoice(49);
        boardController.BC.WrapperSplashGame("Retrocede 1 casilla");
      } else if (rndC == 2) {
        voiceController.VC.WrapperPlayVoice(50);
        boardController.BC.WrapperSplashGame("Retrocede 2 casillas");
      } else if (rndC == 3) {
        voiceController.VC.WrapperPlayVoice(51);
        boardController.BC.WrapperSplashGame("Retrocede 3 casillas");
      } else {
        voiceController.VC.WrapperPlayVoice(60);
        boardController.BC.WrapperSplashGame("Perdiste tu turno");
      }
      yield return new WaitForSeconds(1.5f);
      // boardController reads casillas and state "Back" to carry out the move. isInQuest is
      // cleared right away, as no panel is waiting for a button.
      boardController.BC.casillas = rndC;
      boardController.BC.state = "Back";
      isInQuest = false;
      break;
    }
  }
  public void WrapperSetGive() {
    // Every button handler here ignores presses while a voice line or challenge recording is
    // playing or a window is still animating in.
    if (voiceController.VC.isVoice || isPlayChal || main.M.isShowWin)
      return;
    aud.A.WrapperPlayAud();
    StartCoroutine(SetGive());
  }
  IEnumerator SetGive() {
    aud.A.WrapperPlayAud();
    panelGive.gameObject.SetActive(false);
    panelChal.gameObject.SetActive(true);
    // challenges and chalAud are indexed together, so chalAud needs an entry for each challenge
    // text.
    int rnd = Random.Range(0, challenges.Length);
    selChallenge = rnd;
    txtChal.text = challenges[rnd];
    main.M.WrapperShowWindow(panelChal.GetComponent<RectTransform>());
    yield return new WaitForSeconds(1f);
    // Set only after the window has shown, and cleared when the challenge recording ends. Until
    // then the other buttons in this flow do nothing.
    isPlayChal = true;
    voiceController.VC.WrapperPlayVoice(20);
    yield return 0;
    while (voiceController.VC.isVoice)
      yield return 0;
    yield return new WaitForSeconds(1f);
    chalAud[rnd].Play();
    while (chalAud[rnd].isPlaying)
      yield return 0;
    isPlayChal = false;
  }
  public void WrapperSetChal() {
    if (voiceController.VC.isVoice || isPlayChal || main.M.isShowWin)
      return;
    aud.A.WrapperPlayAud();
    // Challenges 0, 4 and 7 first run the 30-second timer. PlayTimer then sets selChallenge to -1
    // and calls back here, so the second call goes straight to the rating panel.
    if (selChallenge == 0 || selChallenge == 4 || selChallenge == 7) {
      WrapperPlayTimer();
      return;
    }
    StartCoroutine(SetChal());
  }
  /// <summary>
  /// Clears all stars to unselected before the rating panel opens. The rating names the current
  /// player, the one who did the challenge.
  /// </summary>
  IEnumerator SetChal() {
    aud.A.WrapperPlayAud();
    for (int i = 0; i < stars.Length; i++) {
      stars[i].sprite = unSelStar;
    }
    panelChal.gameObject.SetActive(false);
    B.enabled = false;
    panelRate.gameObject.SetActive(true);
    if (boardController.BC.isP1) {
      txtRate.text = "Califica a " + boardController.BC.player1Name + " segun como hizo el reto";
    } else {
      txtRate.text = "Califica a " + boardController.BC.player2Name + " segun como hizo el reto";
    }
    main.M.WrapperShowWindow(panelRate.GetComponent<RectTransform>());
    yield return new WaitForSeconds(1f);
    voiceController.VC.WrapperPlayVoice(33);
  }
  public void WrapperSetRate(int ind) {
    if (voiceController.VC.isVoice || isPlayChal || main.M.isShowWin)
      return;
    aud.A.WrapperPlayAud();
    StartCoroutine(SetRate(ind));
  }
  IEnumerator SetRate(int ind) {
    aud.A.WrapperPlayAud();
    // Fills every star up to the tapped one: ind 2 lights stars 0, 1 and 2.
    for (int i = 0; i <= ind; i++) {
      stars[i].sprite = selStar;
    }
    auds[2].Play();
    for (int i = 0; i < 10; i++) {
      var pos = stars[ind].transform.position;
      if (i % 2 == 0) {
        float rnd = Random.Range(0f, 1f);
        pos += stars[ind].transform.right * rnd;
      } else {
        float rnd = Random.Range(-1f, 0f);
        pos += stars[ind].transform.right * rnd;
      }
      if (i % 2 == 0) {
        float rnd = Random.Range(-1f, 0f);
        pos += stars[ind].transform.up * rnd;
      } else {
        float rnd = Random.Range(0f, 1f);
        pos += stars[ind].transform.up * rnd;
      }
      pos -= stars[ind].transform.forward * 0.1f;
      Instantiate(effectsL[12], pos, effectsL[12].rotation);
    }
    yield return new WaitForSeconds(1f);
    while (voiceController.VC.isVoice)
      yield return 0;
    panelRate.gameObject.SetActive(false);
    B.enabled = true;
    // A rating of three or more stars (ind 2 or more) counts as passed and sets state "Move".
    // Tapping the second star (ind 1) gives state "Nothing".
    if (ind >= 2) {
      auds[4].Play();
      B.enabled = true;
      voiceController.VC.WrapperPlayVoice(9);
      correctAnsR.gameObject.SetActive(true);
      EffectStars();
      yield return new WaitForSeconds(3f);
      correctAnsR.gameObject.SetActive(false);
      B.enabled = false;
      boardController.BC.state = "Move";
    } else {
      auds[5].Play();
      B.enabled = true;
      voiceController.VC.WrapperPlayVoice(45);
      wrongAnsR.gameObject.SetActive(true);
      yield return new WaitForSeconds(3f);
      wrongAnsR.gameObject.SetActive(false);
      B.enabled = false;
      boardController.BC.state = "Nothing";
    }
    isInQuest = false;
  }
  public void WrapperPlayTimer() {
    StartCoroutine(PlayTimer());
  }
  /// <summary>
  /// Counts down from 30, one second per step, shown with two digits so 7 appears as "07". SetTimer
  /// can end it early; that is noticed at the next one-second check, so closing can lag by up to a
  /// second.
  /// </summary>
  IEnumerator PlayTimer() {
    int seconds = 30;
    txtTimer.text = seconds.ToString("00");
    panelChal.gameObject.SetActive(false);
    panelTimer.gameObject.SetActive(true);
    main.M.WrapperShowWindow(panelTimer.GetComponent<RectTransform>());
    yield return new WaitForSeconds(1f);
    // Cleared after the window animation, so a SetTimer press before the count starts does not end
    // it.
    waitTimer = false;
    while (seconds > 0 && !waitTimer) {
      txtTimer.text = seconds.ToString("00");
      yield return new WaitForSeconds(1f);
      seconds--;
    }
    panelTimer.gameObject.SetActive(false);
    selChallenge = -1;
    WrapperSetChal();
  }
  /// <summary>
  /// Only raises waitTimer. PlayTimer itself closes the panel and moves on to the rating.
  /// </summary>
  public void SetTimer() {
    if (voiceController.VC.isVoice || isPlayChal || main.M.isShowWin)
      return;
    aud.A.WrapperPlayAud();
    waitTimer = true;
  }
  public void WrapperSetAnswer(int a) {
    if (voiceController.VC.isVoice || isPlayChal || main.M.isShowWin)
      return;
    aud.A.WrapperPlayAud();
    StartCoroutine(SetAnswer(a));
  }
  IEnumerator SetAnswer(int a) {
    aud.A.WrapperPlayAud();
    panel.gameObject.SetActive(false);
    B.enabled = false;
    // The chosen button index is compared with the question's option field. A match sets board
    // state "Move", anything else "Nothing", and each shows its result panel for three seconds.
    if (allQuest[selectedQuest].option == a) {
      auds[4].Play();
      B.enabled = true;
      voiceController.VC.WrapperPlayVoice(12);
      correctAns.gameObject.SetActive(true);
      EffectStars();
      yield return new WaitForSeconds(3f);
      correctAns.gameObject.SetActive(false);
      B.enabled = false;
      boardController.BC.state = "Move";
    } else {
      auds[5].Play();
      B.enabled = true;
      voiceController.VC.WrapperPlayVoice(57);
      wrongAns.gameObject.SetActive(true);
      yield return new WaitForSeconds(3f);
      wrongAns.gameObject.SetActive(false);
      B.enabled = false;
      boardController.BC.state = "Nothing";
    }
    // Ends the question: wheel input is allowed again, the letter highlight is cleared, and the
    // idle light and back animations restart.
    isQuest = false;
    UnSetSelected();
    StartCoroutine(LightEffect());
    StartCoroutine(BackEffect());
    isInQuest = false;
  }
  public void WrapperDownRoulette() {
    StartCoroutine(SmoothMoveRT(rouletteUp.localPosition, rouletteDown.localPosition, 0.5f, rouletteMove));
  }
  /// <summary>
  /// Raises isInQuest and resets the wheel through SpinWheel while the roulette slides back up for
  /// the next round.
  /// </summary>
  public void WrapperUpRoulette() {
    isInQuest = true;
    StartCoroutine(SmoothMoveRT(rouletteDown.localPosition, rouletteUp.localPosition, 0.5f, rouletteMove));
    SpinWheel.SW.ResetR();
  }
  IEnumerator SmoothMove(Vector3 startpos, Vector3 endpos, float seconds, Transform trans) {
    float t = 0f;
    while (t <= 1f) {
      t += Time.deltaTime / seconds;
      trans.localPosition = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
      yield return 0;
    }
  }
  /// <summary>
  /// t rises by deltaTime/seconds each frame, so 0.5 s at 60 fps takes about 31 frames. The loop's
  /// last pass has t above 1, which SmoothStep clamps to 1, so the transform always ends exactly on
  /// endpos.
  /// </summary>
  IEnumerator SmoothMoveRT(Vector3 startpos, Vector3 endpos, float seconds, RectTransform rt) {
    float t = 0f;
    while (t <= 1f) {
      t += Time.deltaTime / seconds;
      rt.localPosition = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
      yield return 0;
    }
  }
  IEnumerator SmoothFadeTxt(float startpos, float endpos, float seconds, Text txt) {
    float t = 0f;
    while (t <= 1f) {
      t += Time.deltaTime / seconds;
      Color temp = txt.color;
      temp.a = Mathf.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
      txt.color = temp;
      yield return 0;
    }
  }
  /// <summary>
  /// Same timing as SmoothMoveRT, easing the group's alpha from startpos to endpos and ending
  /// exactly on endpos.
  /// </summary>
  IEnumerator SmoothFadeCG(float startpos, float endpos, float seconds, CanvasGroup cg) {
    float t = 0f;
    while (t <= 1f) {
      t += Time.deltaTime / seconds;
      cg.alpha = Mathf.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
      yield return 0;
    }
  }
}
