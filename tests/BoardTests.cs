/*
 * Plays the board game end to end as scripted input given to Play.Do as command strings (waits,
 * typing, toggles, clicks on controller methods, mouse drags), then checks printed log lines,
 * which objects are active, transforms and controller fields, some read by name through
 * Play.Field. Enter, Spin, Answer and Dare build on one another and Turn chains them, so every
 * test begins with Play.Mode and most with Enter, and their waits must stay in order for the
 * timeline to line up. BC and RC fetch the controllers' static instances on every use rather than
 * caching them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The board game, played from Scene01 by two players, Ana (girl) and Beto (man).</summary>
// Spin outcomes follow the seeded Random and these helpers' exact waits. Seeds found: 1 dare 1; 2 dare 7 (timed);
// 7 question 0; 4 questions 1, 2; 13 penalty, penalty, question 0; 53 dare 4 (timed), penalty, penalty.
public class BoardTests
{
    static boardController BC => boardController.BC;
    static rouletteController RC => rouletteController.RC;

    /// <summary>Goes through the menu into the board game and gives both players' data; ends as Ana's wheel is up.</summary>
    static void Enter(int seed)
    {
        Play.Mode(1, seed);
        Play.Do("wait 5.5");
        // Each player's entry is name, then gender toggle, then SetData; the SetData test shows
        // the click does nothing while either is missing.
        Play.Do("type NameInput Ana", "toggle GenreF on", "click boardController.SetData", "wait 2.5");
        Play.Do("type NameInput Beto", "toggle GenreM on", "click boardController.SetData", "wait 2.5");
        // This third SetData click comes after both players are stored; the first test shows the
        // instructions panel closed and Ana's turn up 3.5 s later.
        Play.Do("click boardController.SetData", "wait 3.5");
    }

    /// <summary>Drags down over the wheel and waits until the outcome shows (7.5 s spin, 2.5 s landing, 1.5 s splash).</summary>
    static int Spin()
    {
        // SetOver True marks the pointer as over the wheel, and the drag has to go downward, from
        // y 100 to 90, since an upward drag leaves the wheel still. The 11.5 s wait is the sum of
        // the three phases, so selectedSlot is read once the outcome shows: 0 is a question, 1 a
        // dare and 2 a penalty, as Turn and the penalty test use it.
        Play.Do("click rouletteController.SetOver True", "mouse down 0 100", "wait 0.1", "mouse move 0 90", "wait 0.1", "mouse up 0 90", "wait 11.5");
        return Play.Field<int>(RC, "selectedSlot");
    }

    /// <summary>Waits for the answers to show and taps one, right or wrong.</summary>
    static void Answer(bool right)
    {
        // The right answer's index is the option field of the chosen question; a wrong one is the
        // next index wrapped into 0 to 2, so option 2 gives wrong answer 0. The 8 s wait lets the
        // answers appear one by one before the click.
        int option = RC.allQuest[Play.Field<int>(RC, "selectedQuest")].option;
        Play.Do("wait 8", "click rouletteController.WrapperSetAnswer " + (right ? option : (option + 1) % 3));
    }

    /// <summary>Hands the game over, opens the dare, ends a timed dare's countdown at once and rates it three stars.</summary>
    static void Dare()
    {
        Play.Do("wait 3.5", "click rouletteController.WrapperSetGive");
        // The dare number is read after the hand-over click, before the dare itself is opened.
        int dare = Play.Field<int>(RC, "selChallenge");
        Play.Do("wait 4.5", "click rouletteController.WrapperSetChal", "wait 2.5");
        // Dares that are multiples of 4, and dare 7, are timed: from the seed list, dares 4 and 7
        // show a countdown, dare 1 does not. Their countdown panel has to be ended with SetTimer
        // before the rating panel appears.
        if (dare % 4 == 0 || dare == 7) Play.Do("click rouletteController.SetTimer", "wait 3");
        // The rating argument is a zero-based star index: 2 lights three stars, 1 lights two, as
        // the two dare tests show.
        Play.Do("click rouletteController.WrapperSetRate 2");
    }

    /// <summary>A whole turn: the spin, then a question answered right, a dare done or a penalty; waits until the next wheel is up.</summary>
    static void Turn()
    {
        int slot = Spin();
        if (slot == 0) Answer(true);
        if (slot == 1) Dare();
        // A penalty, slot 2, needs no input; this 12 s wait covers any outcome until the next
        // player's wheel is up.
        Play.Do("wait 12");
    }

    /// <summary>
    /// activeSelf is the object's own flag, so a figure counts as active even if a parent is
    /// hidden.
    /// </summary>
    static bool Active(string name) => Play.Object(name).activeSelf;

    /// <summary>
    /// Compares the full 3D distance with a point at height 0, so the figure must also stand at y
    /// 0. Squares lie 2 apart in x, with Ana's row at z 100.8 and Beto's at 99.2: square 1 for Ana
    /// is (2, 0, 100.8).
    /// </summary>
    static bool Near(string figure, float x, float z) =>
        Vector3.Distance(Play.Object(figure).transform.position, new Vector3(x, 0, z)) < 0.35f;

    /// <summary>
    /// A square counts as lit when its material's blue falls below 0.1; names use two digits, so
    /// square 1 is Square01.
    /// </summary>
    static bool Lit(int square) => Play.Get<MeshRenderer>("Square" + square.ToString("00")).material.color.b < 0.1f;

    /// <summary>
    /// Only the current state of layer 0 is checked.
    /// </summary>
    static bool Anim(string figure, string state) => Play.Get<Animator>(figure).GetCurrentAnimatorStateInfo(0).IsName(state);

    /// <summary>
    /// Exit and SetEnd are each expected to bring this count to 2: the load that started the game
    /// plus the reload they cause.
    /// </summary>
    static int Loads() => Play.Lines.FindAll(l => l.Contains("scene Scene01 loaded")).Count;

    [Fact]
    public void PlayersGiveNameAndGender_FiguresFollow_InstructionsLeadToFirstTurn()
    {
        Enter(1);
        Assert.True(Play.Printed("sound voice04") && Play.Printed("TxtData: Jugador 2") && Play.Printed("sound voice05") && Play.Printed("sound voice52"));
        Assert.Equal(("Ana", "Beto"), (BC.player1Name, BC.player2Name));
        // Ana's girl toggle shows the girl figure KidF and Beto's man toggle the adult AdultM,
        // each with its Prog icon, while the unpicked figures stay hidden.
        Assert.True(Active("KidF") && Active("AdultM") && Active("ProgKidF") && Active("ProgAdultM"));
        Assert.False(Active("KidM") || Active("AdultF") || Active("ProgKidM") || Active("ProgAdultF") || Active("PanelIns"));
        Assert.True(Play.Printed("TxtTurn: Turno de Ana") && BC.isP1 && RC.isInQuest);
        Play.Do("click boardController.Exit", "wait 0.1");
        Assert.Equal(2, Loads());
    }

    [Fact]
    public void SetData_RefusesEmptyNameOrNoGender_SetGenreKeepsTheTogglesExclusive()
    {
        Play.Mode(1);
        // The first SetData has neither name nor gender and the second has a name but no gender;
        // neither reaches the second player's prompt.
        Play.Do("wait 5.5", "click boardController.SetData", "type NameInput Ana", "click boardController.SetData", "wait 2");
        Assert.False(Play.Printed("Jugador 2"));
        // Turning one gender toggle on turns the other off, in either order.
        Play.Do("toggle GenreM on", "toggle GenreF on");
        Assert.False(BC.genreM.isOn);
        Play.Do("toggle GenreM on");
        Assert.False(BC.genreF.isOn);
        // Typing with no text empties the input, so the empty name is refused even with GenreM on.
        Play.Do("type NameInput", "click boardController.SetData", "wait 2");
        Assert.False(Play.Printed("Jugador 2"));
        Play.Do("type NameInput Ana", "click boardController.SetData", "wait 2");
        // Once the data is accepted, the toggle is cleared for the next player, and the man toggle
        // for the first player picks the boy figure kidM.
        Assert.True(Play.Printed("TxtData: Jugador 2") && !BC.genreM.isOn);
        Assert.Same(BC.kidM, Play.Field<GameObject>(BC, "selectedKid"));
    }

    [Fact]
    public void DownwardDragSpinsTheWheel_SlotsLightUp_WheelDrops()
    {
        Enter(7);
        Assert.Equal(Vector3.zero, Play.Object("RouletteMove").transform.localPosition);
        // An upward drag, y 90 to 100, does not start the wheel.
        Play.Do("click rouletteController.SetOver True", "mouse down 0 90", "wait 0.1", "mouse move 0 100", "wait 0.1", "mouse up 0 100");
        Assert.False(SpinWheel.SW.spinning);
        Play.Do("mouse down 0 100", "wait 0.1", "mouse move 0 90", "wait 0.1", "mouse up 0 90");
        Assert.True(SpinWheel.SW.spinning);
        Play.Do("wait 7.5");
        // itemNumber is the slot the wheel stopped on, read once the 7.5 s spin is over; only its
        // BackL highlight stays enabled.
        int item = Play.Field<int>(SpinWheel.SW, "itemNumber");
        Assert.False(SpinWheel.SW.spinning);
        Assert.True(Active("BackL" + item) && Play.Printed("sound RouAud0(Clone)") && Play.Printed("sound RouAud1"));
        Assert.Single(RC.parentBacksL.GetComponentsInChildren<Image>(false));
        // 2.6 s later the wheel has dropped to local y -20.
        Play.Do("wait 2.6");
        Assert.Equal(new Vector3(0, -20, 0), Play.Object("RouletteMove").transform.localPosition);
    }

    // Seed 7: the wheel lands on a question (question 0).
    [Fact]
    public void Question_AnswersShowOneByOne_RightAnswerMovesTheFigureOneSquare()
    {
        Enter(7);
        Spin();
        Assert.True(Play.Printed("TxtQuest: ¿Por dónde se cruza la calle?") && !Active("Ans0"));
        Answer(true);
        // For question 0 the right answer is answer 2.
        Assert.True(Active("Ans2") && Play.Printed("sound Quest0Ans2") && Play.Printed("sound voice12") && Play.Printed("sound RouAud2"));
        Play.Do("wait 3.2");
        // 3.2 s after the answer the figure walks with Speed 2; 1.6 s later it stands on square 1
        // cheering, with the camera at camPos[1].
        Assert.Equal(2f, Play.Get<Animator>("KidF").GetFloat("Speed"));
        Play.Do("wait 1.6");
        Assert.Equal(1, BC.indexP1);
        Assert.True(Near("KidF", 2, 100.8f) && Anim("KidF", "Cheer") && Play.Printed("sound WinFemale"));
        Assert.Equal(BC.camPos[1].position, BC.cam.position);
        Play.Do("wait 5");
        // The progress icon RTKidF ends at x -253, while square 0 puts it at -313 (see the penalty
        // test), so one square moves it 60 units.
        Assert.Equal(new Vector3(-253, 0, 0), BC.RTKidF.localPosition);
        Assert.True(Play.Printed("TxtTurn: Turno de Beto") && BC.cam.position == BC.originCam.position);
    }

    // Seed 1: the wheel lands on a dare (dare 1, not timed).
    [Fact]
    public void Dare_GivenToTheOther_RatedThreeStars_MovesThePlayer()
    {
        Enter(1);
        Spin();
        // The steps of Dare are inlined here so that the hand-over and dare texts can be checked
        // in between.
        Play.Do("wait 3.5", "click rouletteController.WrapperSetGive", "wait 4.5");
        Assert.True(Play.Printed("TxtGive: Dale el juego a Beto") && Play.Printed("sound voice44"));
        Assert.True(Play.Printed("TxtChal: Nombra tres señales") && Play.Printed("sound Chal1"));
        Play.Do("click rouletteController.WrapperSetChal", "wait 2.5");
        Assert.True(Active("PanelRate") && !Active("PanelTimer") && Play.Printed("TxtRate: Califica a Ana"));
        // Three stars set state Move 4.3 s after the rating, and 1 s later Ana stands on square 1.
        Play.Do("click rouletteController.WrapperSetRate 2", "wait 4.3");
        Assert.Equal(new[] { "StarOn", "StarOn", "StarOn", "StarOff", "StarOff" }, System.Array.ConvertAll(RC.stars, s => s.sprite.name));
        Assert.True(Play.Printed("sound voice09") && BC.state == "Move");
        Play.Do("wait 1");
        Assert.True(BC.indexP1 == 1 && Near("KidF", 2, 100.8f));
    }

    // Seed 2: the wheel lands on dare 7, a timed one.
    [Fact]
    public void TimedDare_CountsDown_SetTimerEndsIt_TwoStarsLoseTheTurn()
    {
        Enter(2);
        Spin();
        Play.Do("wait 3.5", "click rouletteController.WrapperSetGive", "wait 4.5", "click rouletteController.WrapperSetChal", "wait 3.5");
        // 3.5 s after the dare opens the countdown shows 29; SetTimer then stops it before 26 is
        // ever printed.
        Assert.True(Active("PanelTimer") && !Active("PanelRate") && Play.Printed("TxtTimer: 29"));
        Play.Do("click rouletteController.SetTimer", "wait 2.5");
        Assert.True(Active("PanelRate") && !Active("PanelTimer") && !Play.Printed("TxtTimer: 26"));
        Play.Do("click rouletteController.WrapperSetRate 1", "wait 4.3");
        Assert.Equal("StarOff", RC.stars[2].sprite.name);
        // Two stars leave state Nothing, so Ana stays on square 0 and turns upset.
        Assert.True(Play.Printed("sound voice45") && BC.state == "Nothing");
        Play.Do("wait 2");
        Assert.True(BC.indexP1 == 0 && Near("KidF", 0, 100.8f) && Anim("KidF", "Upset"));
    }

    // Seed 53: Ana's dare moves her to square 1, then penalties for Beto (on square 0) and Ana (on square 1).
    [Fact]
    public void Penalty_LosesTheTurnOnSquareZero_ElseWalksBackOneSquare()
    {
        Enter(53);
        // Ana's first turn is dare 4, a timed one, which Dare ends at once with SetTimer.
        Turn();
        // Beto is still on square 0, so this penalty only loses him the turn.
        Assert.Equal(2, Spin());
        Play.Do("wait 1.5");
        Assert.True(Play.Printed("TxtTurn: Perdiste tu turno") && Play.Printed("sound voice60") && Play.Printed("sound LoseMale"));
        Assert.True(BC.indexP2 == 0 && Near("AdultM", 0, 99.2f) && Anim("AdultM", "Upset"));
        Play.Do("wait 6");
        // Ana is on square 1, so this penalty walks her back to square 0.
        Assert.Equal(2, Spin());
        Play.Do("wait 2.5");
        Assert.True(Play.Printed("TxtTurn: Retrocede 1 casilla") && Play.Printed("sound voice49"));
        Assert.True(BC.indexP1 == 0 && Near("KidF", 0, 100.8f) && Anim("KidF", "Upset"));
        // While stepping back she faces +x, the direction in which the squares increase.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), Play.Object("KidF").transform.rotation) < 1);
        Play.Do("wait 3");
        // Back on square 0, the progress icon returns to x -313.
        Assert.Equal(new Vector3(-313, 0, 0), BC.RTKidF.localPosition);
    }

    // Seed 4: two questions (1 then 2); Ana starts her turn on square 10.
    [Fact]
    public void TurnsAlternate_WrongAnswerLosesTheTurn_WinOnSquare11EndsAfterPlayer2()
    {
        Enter(4);
        // Starting Ana on square 10 makes her right answer reach square 11, the winning square,
        // yet the end panel waits for Beto's turn.
        BC.indexP1 = 10;
        Turn();
        Play.Do("wait 6");
        Assert.True(BC.indexP1 == 11 && Near("KidF", 22, 100.8f) && !Active("PanelEnd"));
        Assert.True(Play.Printed("TxtTurn: Turno de Beto") && !BC.isP1);
        Spin();
        Answer(false);
        Play.Do("wait 4.5");
        // Beto's wrong answer leaves state Nothing: he stays on square 0 and turns upset.
        Assert.True(Play.Printed("sound voice57") && BC.state == "Nothing" && BC.indexP2 == 0 && Anim("AdultM", "Upset"));
        Play.Do("wait 5");
        // Only after his turn does the end panel show, naming Ana as the winner.
        Assert.True(Active("PanelEnd") && Play.Printed("TxtEnd: Ana") && Play.Printed("sound voice21"));
        Play.Do("click boardController.SetEnd", "wait 0.1");
        Assert.Equal(2, Loads());
    }

    // Seed 13: both lose their turns (penalties on square 0), then Ana's question (0).
    [Fact]
    public void SquareLightsUpWhenAFigureStepsOnIt()
    {
        Enter(13);
        // Two penalties on square 0 pass both turns without moving anyone.
        Turn();
        Turn();
        Spin();
        Answer(true);
        Play.Do("wait 4.8");
        // 4.8 s after her right answer Ana stands on square 1 (x 2), which is lit while square 0
        // is not; 3 s later square 1 is dark again.
        Assert.True(Near("KidF", 2, 100.8f) && Lit(1) && !Lit(0));
        Play.Do("wait 3");
        Assert.False(Lit(1));
    }
}
