/*
 * Checks the start from the splash to choosing a mode by timing host commands and reading object
 * states, animator flags and the printed transcript. Each test starts over through Play.Start or
 * Play.Menu, which also clears the transcript.
 */
using UnityEngine;
using Xunit;

/// <summary>The start: splash, intro, play and mode selection.</summary>
public class StartTests
{
    [Fact]
    public void SplashFadesShowsLoadingThenLoadsScene01()
    {
        // With splash the scene stays on Splash instead of loading Scene01.
        Play.Start(splash: true);
        Play.Do("wait 1.1");
        Assert.Equal(0f, Play.Get<CanvasGroup>("Fade").alpha, 3);
        Assert.False(Play.Object("Loading").activeSelf);
        // The loading screen shows by 6.1 s, yet Scene01 is loaded only between 6.1 and 6.7 s.
        Play.Do("wait 5");
        Assert.True(Play.Object("Loading").activeSelf);
        Assert.False(Play.Printed("scene Scene01 loaded"));
        Play.Do("wait 0.6");
        Assert.True(Play.Printed("scene Scene01 loaded"));
    }

    [Fact]
    public void IntroSpeaksTwiceThenContinueOpensMenuWithGuide()
    {
        Play.Start();
        var cam = Play.Object("CamIntro").transform;
        Vector3 start = cam.localPosition;
        Play.Do("wait 3.1");
        Assert.NotEqual(start, cam.localPosition);
        // By 3.1 s the intro camera has ended exactly on CamEnd.
        Assert.Equal(Play.Object("CamEnd").transform.localPosition, cam.localPosition);
        Assert.True(Play.Printed("sound voice00"));
        Assert.True(Play.Get<Animator>("Prudencia").GetBool("talk"));
        Play.Do("wait 1.1");
        Assert.True(Play.Printed("sound voice01"));
        Assert.True(Play.Object("BtnCont").activeSelf);
        // Pressed while voice 1 plays: ignored, no click and the intro keeps waiting.
        Play.Do("click main.SetIntro", "wait 2");
        Assert.False(Play.Printed("sound Click"));
        Assert.False(Play.Object("PanelMain").activeSelf);
        // By now voice 1 has ended and the guide has stopped talking.
        Assert.False(Play.Get<Animator>("Prudencia").GetBool("talk"));
        // Pressed once the voice is over, it is taken, clicks and opens the menu.
        Play.Do("click main.SetIntro", "wait 1.1");
        Assert.True(Play.Printed("sound Click"));
        Assert.True(Play.Object("PanelMain").activeSelf);
        Assert.False(Play.Object("BtnCont").activeSelf);
        Assert.True(Play.Object("Prudence").activeSelf);
        Assert.True(Play.Printed("sound voice02"));
    }

    [Fact]
    public void PlayPopsModePanelAndSpeaks()
    {
        Play.Menu();
        Play.Do("click main.WrapperPlay", "wait 0.4");
        Assert.False(Play.Object("PanelMain").activeSelf);
        Assert.True(Play.Object("PanelSG").activeSelf);
        float popped = Play.Object("PanelSG").transform.localScale.x;
        // At 0.4 s the panel is still scaling; the wide range allows some overshoot past 1.
        Assert.True(popped > 0.5f && popped < 1.3f);
        Assert.True(main.M.isShowWin);
        Play.Do("wait 0.7");
        Assert.Equal(1f, Play.Object("PanelSG").transform.localScale.x, 3);
        Assert.True(Play.Printed("sound voice03"));
    }

    [Fact]
    public void ModeZeroFadesIntoDrivingAndOneMovesCameraToWheel()
    {
        Play.Menu();
        Play.Do("click main.WrapperSelectGame 0", "wait 1.1");
        Assert.True(Play.Object("Driving").activeSelf);
        Assert.True(Play.Object("CarCam").activeSelf);
        Assert.False(Play.Object("MainCam").activeSelf);
        Assert.False(Play.Object("Fade").activeSelf);

        // Play.Menu reloads the scene, so mode 1 starts from a fresh menu.
        Play.Menu();
        Play.Do("click main.WrapperSelectGame 1", "wait 1.1");
        Assert.True(Play.Object("Board").activeSelf);
        Assert.Equal(Play.Object("CamPosRou").transform.position, Play.Object("MainCam").transform.position);
        Assert.False(Play.Object("Driving").activeSelf);
    }
}
