/*
 * Plays the driving area through typed host commands and checks object states, positions, animator
 * flags and the printed transcript. Every test starts over through Play.Mode, Play.Menu or
 * Play.Start, all of which clear the transcript and reseed Random, so no test sees another's
 * output. Form, Enter and Drive build on one another, and their waits decide where in the area's
 * timeline each test's assertions fall.
 */
using System.Linq;
using LorbeDex;
using UnityEngine;
using Xunit;

/// <summary>The driving area, played through Scene01 with the host's commands.</summary>
public class DrivingTests
{
    /// <summary>
    /// Expression-bodied, so each use reads the singleton of the scene loaded for the current test,
    /// not one kept from an earlier test.
    /// </summary>
    static carController CC => carController.CC;
    static msgControl MC => msgControl.MC;
    static voiceController VC => voiceController.VC;
    /// <summary>
    /// Play.Object searches inactive objects too, so On can return false for a hidden object; an
    /// unknown name throws from First.
    /// </summary>
    static bool On(string name) => Play.Object(name).activeSelf;
    static Vector3 Pos(string name) => Play.Object(name).transform.position;
    /// <summary>
    /// The name of the object the scene camera follows, which tells which car is being driven.
    /// </summary>
    static string Target => CameraControl.o.scnCam.target.cc.name;
    static bool Talk => VC.prudence.GetBool("talk");
    /// <summary>
    /// Checks the current state of the guide animator's base layer 0.
    /// </summary>
    static bool Guide(string state) => VC.prudence.GetCurrentAnimatorStateInfo(0).IsName(state);

    /// <summary>Through the menu into the driving area's data form, whose voice 4 ends 2 s after the choice.</summary>
    static void Form()
    {
        Play.Mode(0);
        Play.Do("wait 2.7");
    }

    /// <summary>Enters as Ana (female); with ins, clicks through the three instructions as each voice ends.</summary>
    static void Enter(bool ins = false)
    {
        Form();
        // SetData reads the name field and the gender toggle, so both are set first; the refusal
        // test below shows it stays on the form otherwise.
        Play.Do("type CarNameInput Ana", "toggle CarGenreF on", "click carController.SetData", "wait 1.6");
        // With the instructions, 1.6 + 1.1 + 2.2 + 3.2 + 0.1 = 8.2 s pass after SetData, and tips
        // are timed from the end of this call.
        if (ins) Play.Do("wait 1.1", "click carController.SetIns", "wait 2.2", "click carController.SetIns", "wait 3.2", "click carController.SetIns", "wait 0.1");
    }

    /// <summary>
    /// Enters with the instructions (tips start 20 s later) and changes to car 1. The traffic light
    /// started red 10 s after the area opened; it is now green until 27.6 s after that, then
    /// yellow, then red from 29.6 s to 39.6 s.
    /// </summary>
    static void Drive()
    {
        Enter(true);
        // Reaching car 1 from walking takes about 1.1 s of fade (see the ChangeCar test), so 1.9 s
        // leaves the car drivable when Drive returns.
        Play.Do("click carController.ChangeCar", "wait 1.9");
    }

    /// <summary>
    /// Warnings are printed as "TxtMsg: " plus their text; the red-light and stop-sign tests expect
    /// index 0, the yield sign index 1.
    /// </summary>
    static void Warned(int ind) => Assert.True(Play.Printed("TxtMsg: " + MC.allWarnings[ind]));

    [Fact]
    public void PlayerDataShowsAvatarCameraSplashInstructionsThenTips()
    {
        Enter(true);
        Assert.True(Play.Printed("sound voice04"));
        Assert.True(On("AvatarF") && !On("AvatarM"));
        var tp = Play.Get<TPCamera>("PlayerCam");
        Assert.True(tp.enabled);
        Assert.Same(Play.Object("AvatarF").transform, tp.follow);
        Assert.True(Play.Printed("sound voice61"));
        for (int i = 0; i < 3; i++)
        {
            // ToString("00") pads the voice number, so an index of 5 is looked for as "voice05".
            Assert.True(Play.Printed("TxtIns: " + CC.ins[i]));
            Assert.True(Play.Printed("sound voice" + CC.indVoice[i].ToString("00")));
        }
        Assert.False(On("PanelCarIns"));
        Assert.True(On("Msgs"));
    }

    [Fact]
    public void WalkingCameraFollowsBehindStepsAsideFromWallAndTakesPresets()
    {
        Enter();
        // At the start the wall stands behind the avatar, right of the camera's line.
        Vector3 c = Pos("PlayerCam");
        Assert.True(c.z < -3 && Mathf.Abs(c.y - 3) < 0.05f && c.x < -0.4f);
        // Moves the avatar 6 along z over 2 s, clear of the wall, so the camera returns to the
        // avatar's line (|x| < 0.3), about 4 behind it at z near 2.
        Play.Do("move AvatarF 0 0 6 2", "wait 1");
        c = Pos("PlayerCam");
        Assert.True(c.z > 1.5f && c.z < 2.5f && Mathf.Abs(c.y - 3) < 0.05f && Mathf.Abs(c.x) < 0.3f);
        // In fight mode the reset camera sits about 2 behind (z near 4) and lower, between 1.5 and
        // 2.1.
        Play.Do("click TPCamera.SetInFight", "click TPCamera.WrapperResetCam", "wait 1");
        c = Pos("PlayerCam");
        Assert.True(Mathf.Abs(c.z - 4) < 0.2f && c.y > 1.5f && c.y < 2.1f && Mathf.Abs(c.x) < 0.1f);
        Play.Do("click TPCamera.WrapperRotateCamExtra", "wait 1");
        c = Pos("PlayerCam");
        Assert.True(c.x < -1.5f && Mathf.Abs(c.z - 6) < 0.5f);
        // A sideways drag in the camera's area orbits it around the avatar.
        Vector3 before = c - Pos("AvatarF");
        // The drag counts only with SetInArea on; 30 moves of 10 px, 0.02 s apart, run from 110 to
        // 400.
        Play.Do("click TPCamera.SetInArea True", "mouse down 100 100", "wait 0.05");
        for (int x = 110; x <= 400; x += 10) Play.Do("mouse move " + x + " 100", "wait 0.02");
        Play.Do("mouse up 400 100");
        Vector3 after = Pos("PlayerCam") - Pos("AvatarF");
        // Only the horizontal parts of the offsets are compared, so a change in height does not
        // add to the angle.
        Assert.True(Vector3.Angle(new Vector3(before.x, 0, before.z), new Vector3(after.x, 0, after.z)) > 30f);
    }

    [Fact]
    public void ChangeCarFadesToCarOneThenMovesCameraToCarTwo()
    {
        Enter();
        Play.Do("click carController.ChangeCar", "wait 0.3");
        // At 0.3 s the fade still covers the walking view, yet car 1's engine is already running.
        Assert.True(On("FadeCar") && On("PlayerCam"));
        Assert.True(CC.CarC[1].sub.engine.isPlaying);
        Play.Do("wait 0.8");
        Assert.True(!On("FadeCar") && !On("PlayerCam") && !On("AvatarF") && !On("Joy") && On("JoyCar"));
        Assert.True(On("ScnCam") && On("SkyCam"));
        Assert.Equal("Car1", Target);
        // No wait is needed: between cars the camera target changes within the same command.
        Play.Do("click carController.ChangeCar");
        Assert.Equal("Car2", Target);
        Assert.True(CC.CarC[2].sub.engine.isPlaying);
        Assert.False(CC.CarC[1].sub.engine.isPlaying);
        Play.Do("wait 1.1");
        // After 1.1 s the scene camera has moved across to car 2, past x = 31.
        Assert.True(Pos("ScnCam").x > 31);
        // On to car 5, then back to walking: the car left behind falls silent.
        Play.Do("click carController.ChangeCar", "click carController.ChangeCar", "click carController.ChangeCar");
        Assert.True(CC.CarC[5].sub.engine.isPlaying);
        Play.Do("click carController.ChangeCar");
        Assert.False(CC.CarC[5].sub.engine.isPlaying);
    }

    [Fact]
    public void WalkingIntoCarTriggerSwitchesToCarView()
    {
        Enter();
        Play.Do("move AvatarF -10 0 0 2", "wait 1.1");
        Assert.True(!On("PlayerCam") && !On("AvatarF") && On("JoyCar") && On("ScnCam"));
        // Once the switch happens, the trigger's collider is switched off.
        Assert.False(Play.Get<Collider>("CarTrigger").enabled);
    }

    [Fact]
    public void CoinsAreCollectedAndAnEmptiedGroupRespawnsAfter20s()
    {
        Enter();
        // Moves 14 along z over 2 s, through coins c001 to c005 only.
        Play.Do("move AvatarF 0 0 14 2", "wait 0.1");
        Assert.True(Play.Printed("TxtScore: Puntos: 5"));
        Assert.Equal(5f, CC.totalCoins);
        Assert.True(Enumerable.Range(1, 5).All(i => !On("c00" + i)));
        // "000" formatting gives names such as c010 for i = 10, which "c00" + i would get wrong.
        Assert.True(Enumerable.Range(6, 5).All(i => On("c" + i.ToString("000"))));
        // The last coin went 0.3 s before the move ended.
        Play.Do("wait 19");
        Assert.False(On("c001"));
        // The group returns between 0.3 + 0.1 + 19 = 19.4 s and 20.4 s after the last coin.
        Play.Do("wait 1");
        Assert.True(Enumerable.Range(1, 5).All(i => On("c00" + i)));
    }

    [Fact]
    public void TrafficLightCyclesAndWarnsACarCrossingOnRed()
    {
        Drive();
        var tl = Play.Get<trafficLight>("TrafficLight");
        // Right after Drive the green lamp is lit and the red one shows its off color.
        Assert.Equal(tl.greenC, tl.green.material.color);
        Assert.Equal(tl.redA, tl.red.material.color);
        Play.Do("wait 12");
        Assert.Equal(tl.redC, tl.red.material.color);
        Assert.Equal(tl.greenA, tl.green.material.color);
        // 12 s later the light is red; the car crosses it then, and the 4 s wait lets the warning
        // appear.
        Play.Do("move Car1 0 0 30 1", "wait 4");
        Warned(0);
    }

    [Fact]
    public void StopSignWarnsACarPassingWithin3s()
    {
        Drive();
        // The first move passes the light while it is still green; the second crosses the stop
        // sign in 0.5 s without the 3 s stop.
        Play.Do("move Car1 0 0 30 1", "move Car1 0 0 15 0.5", "wait 4");
        Warned(0);
    }

    [Fact]
    public void YieldSignWarnsACarPassingWithin3s()
    {
        Drive();
        // One frame: the car is set down past the light and the stop sign.
        Play.Do("move Car1 0 0 52 0", "move Car1 0 0 13 0.5", "wait 4");
        Warned(1);
        // Setting the car down in one frame skips the light and the stop sign, so only the yield
        // sign's warning appears.
        Assert.False(Play.Printed("TxtMsg: " + MC.allWarnings[0]));
    }

    [Fact]
    public void TipComesWithTheGuideAfter20s()
    {
        Enter(true);
        // 20.1 s after the last instruction, the guide enters with its jump animation before any
        // text.
        Play.Do("wait 20.1");
        Assert.True(MC.isMsg && On("Prudence") && Guide("prudencia_salto"));
        Play.Do("wait 3.4");
        // The tip is one of allMsg, chosen under the seed set by Play.Start.
        Assert.Contains(MC.txtMsg.text, MC.allMsg);
        Assert.True(On("PanelMsg") && Talk);
        // By 29 s the tip is over and the guide has left.
        Play.Do("wait 5.5");
        Assert.True(!MC.isMsg && !On("PanelMsg") && !On("Prudence") && !Talk);
    }

    [Fact]
    public void VoiceThreePulsesItsButtonsWithTalkAndTheGuideBlinksEntersAndLeaves()
    {
        Play.Menu();
        Play.Do("click main.WrapperPlay", "wait 1.8");
        Assert.True(VC.isVoice && Talk);
        // While voice 3 plays, both mode buttons are scaled up, the driving button more than the
        // board button.
        Assert.True(Play.Object("BtnDriving").transform.localScale.x > 1.1f);
        Assert.True(Play.Object("BtnBoard").transform.localScale.x > 1.03f);
        Play.Do("wait 1.2");
        Assert.True(!VC.isVoice && !Talk);
        Assert.Equal(1f, Play.Object("BtnBoard").transform.localScale.x, 3);
        float blink = 0;
        // About 210 × 0.0167 ≈ 3.5 s of frames are sampled for the highest weight of blend shape
        // 0; reaching 100 shows one full blink in that window.
        for (int i = 0; i < 210; i++)
        {
            Play.Do("wait 0.0167");
            blink = Mathf.Max(blink, VC.SMR.GetBlendShapeWeight(0));
        }
        Assert.Equal(100f, blink, 1);
        Play.Do("click voiceController.WrapperSetPrudence true");
        Assert.True(On("Prudence") && VC.isPrudence && Guide("prudencia_salto"));
        Play.Do("wait 4", "click voiceController.WrapperSetPrudence false");
        // Leaving plays the reversed jump, and the guide is gone 4 s later.
        Assert.True(Guide("prudencia_saltoR"));
        Play.Do("wait 4");
        Assert.True(!On("Prudence") && !VC.isPrudence);
    }

    [Fact]
    public void SetDataRefusesEmptyNameOrNoGenderAndGendersStayExclusive()
    {
        Form();
        // No name: the form stays open and no avatar appears.
        Play.Do("toggle CarGenreF on", "click carController.SetData", "wait 0.2");
        Assert.True(On("PanelCarData") && !On("AvatarF"));
        Play.Do("type CarNameInput Ana", "toggle CarGenreF off", "click carController.SetData", "wait 0.2");
        Assert.True(On("PanelCarData") && !On("AvatarF") && !On("AvatarM"));
        // Turning M on switches F off, so at most one gender toggle is on.
        Play.Do("toggle CarGenreF on", "toggle CarGenreM on");
        Assert.False(CC.genreF.isOn);
        Play.Do("click carController.SetData", "wait 0.2");
        Assert.True(!On("PanelCarData") && On("AvatarM") && !On("AvatarF"));
    }

    [Fact]
    public void ChangeCarIsIgnoredDuringTheFadeAndWrapsFromCarFiveToWalking()
    {
        Enter();
        // The second press falls inside the fade and is dropped; indexCar is read by reflection.
        Play.Do("click carController.ChangeCar", "wait 0.3", "click carController.ChangeCar", "wait 0.8");
        Assert.Equal("Car1", Target);
        Assert.Equal(1, Play.Field<int>(CC, "indexCar"));
        // Between cars there is no fade, so each press counts.
        for (int i = 0; i < 4; i++) Play.Do("click carController.ChangeCar", "wait 0.1");
        Assert.Equal("Car5", Target);
        // From car 5 the press returns to walking (index 0); the press 0.2 s later falls inside
        // that fade and is dropped.
        Play.Do("click carController.ChangeCar", "wait 0.2", "click carController.ChangeCar", "wait 1");
        Assert.Equal(0, Play.Field<int>(CC, "indexCar"));
        Assert.True(On("PlayerCam") && On("AvatarF") && On("Joy") && !On("JoyCar") && !On("ScnCam"));
        // Back on foot, the scene camera's target is car 1 again.
        Assert.Equal("Car1", Target);
    }

    [Fact]
    public void NoWarningOnGreenAfterStopping3sAtSignsOrFromTheFarSide()
    {
        Drive();
        // Through the light on green, then 3.2 s in the stop sign's box and in the yield sign's.
        Play.Do("move Car1 0 0 38 2", "wait 3.2", "move Car1 0 0 20 1", "wait 3.2", "move Car1 0 0 7 0.5");
        Assert.False(MC.isWarning);
        // Back through all three, the light on red, from their far side.
        Play.Do("wait 2.1", "move Car1 0 0 -65 2");
        var tl = Play.Get<trafficLight>("TrafficLight");
        Assert.Equal(tl.redC, tl.red.material.color);
        Play.Do("wait 4");
        Assert.False(MC.isWarning);
        // No line in the transcript played a warning sound.
        Assert.DoesNotContain(Play.Lines, l => l.Contains("sound Warn"));
    }

    [Fact]
    public void SecondVoiceRequestWhileOnePlaysIsDropped()
    {
        Play.Start(1);
        Play.Do("wait 5.1");
        // Called directly on the controller, 5.1 s after Scene01 loaded.
        VC.WrapperPlayVoice(3);
        Play.Do("wait 0.3");
        // Asked for 0.3 s into voice 3, so it is dropped rather than queued.
        VC.WrapperPlayVoice(7);
        Play.Do("wait 0.8");
        Assert.False(VC.isVoice);
        Assert.False(Play.Printed("sound voice07"));
        // Once no voice plays, the same request starts at once.
        VC.WrapperPlayVoice(7);
        Assert.True(Play.Printed("sound voice07") && VC.isVoice);
    }

    [Fact]
    public void WarningCutsARunningTipShortAndKeepsTheGuide()
    {
        Drive();
        // Passes the light on green, then waits until a tip is playing with its audio.
        Play.Do("move Car1 0 0 30 1", "wait 20.5");
        Assert.True(MC.isMsg && MC.audMsg.Any(a => a.isPlaying));
        // Crossing the stop sign in 0.5 s raises warning 0 within 0.1 s.
        Play.Do("move Car1 0 0 15 0.5", "wait 0.1");
        Assert.Equal(MC.allWarnings[0], MC.txtMsg.text);
        Assert.True(MC.isWarning && !MC.isMsg && Talk && On("Prudence"));
        Assert.DoesNotContain(MC.audMsg, a => a.isPlaying);
        // The warning and the guide are gone 6 s later.
        Play.Do("wait 6");
        Assert.True(!MC.isWarning && !On("PanelMsg") && !On("Prudence"));
    }
}
