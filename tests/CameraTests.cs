/*
 * Checks the car camera in driving mode through presses of the c key, scripted car moves and
 * direct calls on CameraControl.o, its scene camera scnCam and that camera's CamWatch. Rig opens
 * the driving area and InCar also puts a player into car 1; Key holds c for a set time, and that
 * time chooses between a tap that turns the view and a hold that jumps to another camera group.
 * Views are read from the printed GuiHead lines and from Watch.view1, and poses from Scn.tm. One
 * test drives a bare CamView with no scene.
 */
using System.Linq;
using LorbeDex;
using UnityEngine;
using Xunit;

/// <summary>The car camera, fed by CarsControl, and the rules it rests on.</summary>
public class CameraTests
{
    static CamScn Scn => CameraControl.o.scnCam;
    static CamWatch Watch => Scn.watch;
    static Transform Car => Play.Object("Car1").transform;

    /// <summary>Driving area open: the rig is active and the camera follows car 1.</summary>
    static void Rig()
    {
        Play.Mode(0);
        Play.Do("wait 2");
    }

    /// <summary>As a player: the driving area, the player's data, then into car 1.</summary>
    static void InCar()
    {
        Rig();
        Play.Do("wait 2", "type CarNameInput Ana", "toggle CarGenreF on", "click carController.SetData", "wait 2",
            "click carController.ChangeCar", "wait 2");
    }

    /// <summary>
    /// Each press is followed by 0.2 s so the release is handled before any check. The timing test
    /// shows that under 0.3 s is a tap that turns the view, 0.35 s does nothing, and a long hold
    /// jumps exactly once.
    /// </summary>
    static void Key(string seconds) => Play.Do("key c down", "wait " + seconds, "key c up", "wait 0.2");

    /// <summary>
    /// The timing test expects 2 after one tap and one long hold, so the 0.35 s press prints no
    /// view line.
    /// </summary>
    static int Views() => Play.Lines.Count(l => l.Contains("GuiHead: View "));

    [Fact]
    public void FollowsCurrentCarFromViewOffset_SkyTurnsAlong()
    {
        InCar();
        Play.Do("click carController.ChangeCar", "move Car2 4 0 10 1", "wait 3");
        Transform cam = Scn.tm, car = Play.Object("Car2").transform;
        // Drone1 .Center keeps 2.4 from car 2 and looks at its height 1 (ObjectInfo.heights).
        Assert.InRange((cam.position - car.position).magnitude, 2.35f, 2.45f);
        // A dot product above 0.99 means the camera looks within about 8 degrees of the point 1
        // above car 2's base.
        Assert.True(Vector3.Dot(cam.forward, (car.position + Vector3.up - cam.position).normalized) > 0.99f);
        Assert.True(Quaternion.Angle(cam.rotation, Quaternion.identity) > 5f);
        // The sky camera takes the exact rotation of the scene camera.
        Assert.True(Quaternion.Angle(cam.rotation, CameraControl.o.skyCam.tm.rotation) < 0.01f);
    }

    [Fact]
    public void TapTurnsHoldJumps_CockpitBrightWithoutSparks()
    {
        InCar();
        Key("0.1");
        // A tap gives Drone1 .Rear, then holds jump to Drone2 .Rear and on to the Driver cockpit;
        // each of the three changes plays SwToggle03.
        Key("0.6");
        Key("0.6");
        Assert.True(Play.Printed("GuiHead: View 11)  Drone1 .Rear"));
        Assert.True(Play.Printed("GuiHead: View 21)  Drone2 .Rear"));
        Assert.True(Play.Printed("GuiHead: View 0)  Driver .Front"));
        Assert.Equal(3, Play.Lines.Count(l => l.Contains("sound SwToggle03")));
        CarWindows win = Car.GetComponent<CarControl>().window;
        // In the cockpit, the front and back windows share the bright material, sparks are off,
        // and the camera sits 1 above the car and 0.5 ahead in z.
        Assert.Same(win.bright.material, win.front.material);
        Assert.Same(win.bright.material, win.back.material);
        Assert.False(SparkMaster.sparking);
        Assert.Equal(Car.position + new Vector3(0, 1, 0.5f), Scn.tm.position);
        // Three taps on, the left seat looks out to the car's left; one more, the right seat to its right.
        Key("0.1");
        Key("0.1");
        Key("0.1");
        Assert.True(Vector3.Dot(Scn.tm.forward, -Car.right) > 0.99f);
        Key("0.1");
        Assert.True(Vector3.Dot(Scn.tm.forward, Car.right) > 0.99f);
        // After 3 s without a change the GuiHead label is hidden.
        Play.Do("wait 3");
        Assert.False(Play.Object("GuiHead").activeSelf);
        // A hold leaves the cockpit, which puts the windows back on their normal material and
        // turns sparks on.
        Key("0.6");
        Assert.Same(win.normal.material, win.left.material);
        Assert.True(SparkMaster.sparking);
    }

    [Fact]
    public void ReversingTurnsToFrontDroneView_ForwardBringsItBack()
    {
        InCar();
        // Reversing switches to Drone1 .Front, and driving forward again returns to Drone1
        // .Center.
        Play.Do("move Car1 0 0 -3 1");
        Assert.True(Play.Printed("GuiHead: View 15)  Drone1 .Front"));
        Play.Do("move Car1 0 0 10 1");
        Assert.True(Play.Printed("GuiHead: View 10)  Drone1 .Center"));
        Assert.Equal(CamView.ExCenter1, Watch.view1.index);
    }

    [Fact]
    public void CanCameraMenuPoseAndImport()
    {
        Rig();
        CameraControl c = CameraControl.o;
        c.setCanCamera(true);
        Assert.True(Play.Object("CanCam").activeSelf);
        c.setCanCamera(false);
        Assert.False(Play.Object("CanCam").activeSelf);
        // jumpMenuPos copies MenuPos6's pose exactly, and import applies the saved pose's position
        // and rotation.
        Scn.jumpMenuPos();
        Transform menu = Play.Object("MenuPos6").transform;
        Assert.Equal(menu.position, Scn.tm.position);
        Assert.Equal(menu.rotation, Scn.tm.rotation);
        var pose = new Pose(new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0));
        c.import(new Save.SaveCam { tm = pose });
        Assert.Equal(pose.position, Scn.tm.position);
        Assert.Equal(pose.rotation, Scn.tm.rotation);
    }

    [Fact]
    public void TapUnder03sTurns_HoldTurnsNothingUntil04s_LongHoldJumpsOnce()
    {
        Rig();
        Key("0.25");
        Assert.Equal(CamView.ExRear1, Watch.view1.index);
        Key("0.35");
        Assert.Equal(CamView.ExRear1, Watch.view1.index);
        Key("1.5");
        Assert.Equal(CamView.ExRear2, Watch.view1.index);
        Assert.Equal(2, Views());
    }

    [Fact]
    public void AnglesWrapInTheirRing_CockpitKeepsItsAngle()
    {
        // One turn takes this cockpit view to InFore1; jumps go from the cockpit to drone 1, then
        // drone 2, then back to the cockpit, while turns wrap within the current ring (eight turns
        // from ExRear1 land on ExCenter1).
        var v = new CamView(0, 4);
        v.rotate();
        Assert.Equal(CamView.InFore1, v.index);
        v.rotate();
        v.jump();
        Assert.Equal(CamView.ExRear1, v.index);
        for (int i = 0; i < 8; i++) v.rotate();
        Assert.Equal(CamView.ExCenter1, v.index);
        for (int i = 0; i < 7; i++) v.rotate();
        v.jump();
        Assert.Equal(CamView.ExLeft2, v.index);
        v.jump();
        Assert.Equal(CamView.InFore2, v.index);
    }

    [Fact]
    public void CockpitTurnsToRearAfter04sReverse_RestoresOnlyAfter08sForward()
    {
        Rig();
        Watch.setView(new CamView(0, 1), 1, false);
        Play.Do("move Car1 0 0 -1 0.3");
        // After 0.3 s of reversing the cockpit still looks forward; after 0.6 s in total it has
        // turned to InBack.
        Assert.Equal(CamView.InFore2, Watch.view1.index);
        Play.Do("move Car1 0 0 -1 0.3");
        Assert.Equal(CamView.InBack, Watch.view1.index);
        // Standing still moves neither timer; a moment in reverse starts the forward time again.
        Play.Do("move Car1 0 0 2 0.5", "wait 1", "move Car1 0 0 -0.2 0.1", "move Car1 0 0 2 0.5");
        Assert.Equal(CamView.InBack, Watch.view1.index);
        // The reverse moment restarted the forward time, so 0.5 s plus these 0.4 s make 0.9 s,
        // past the 0.8 s that restores the forward cockpit view.
        Play.Do("move Car1 0 0 2 0.4");
        Assert.Equal(CamView.InFore2, Watch.view1.index);
        Assert.True(Play.Printed("GuiHead: View 1)  Driver .FrontHood"));
    }

    [Fact]
    public void SpiralOnOrbitsTheCar_OffFollowsAgain()
    {
        Rig();
        var car = Car.GetComponent<GameCar>();
        // Spiral mode orbits the car, and after 5 s the distance settles within 0.2 of
        // spiral.radius2.
        CameraControl.o.setCamSpiral(1, car);
        Assert.Equal(CamMode.Spiral, Watch.mode);
        Vector3 before = Scn.tm.position - Car.position;
        Play.Do("wait 5");
        Vector3 after = Scn.tm.position - Car.position;
        // Seed 1 gives an orbit of about -45 degrees a second (clockwise seen from above).
        Assert.True(Vector3.Angle(new Vector3(before.x, 0, before.z), new Vector3(after.x, 0, after.z)) > 60f);
        Assert.InRange(after.magnitude, Watch.spiral.radius2 - 0.2f, Watch.spiral.radius2 + 0.2f);
        // Switching the spiral off returns to follow mode, and within 3 s the camera is back at
        // 2.4 from the car.
        CameraControl.o.setCamSpiral(0, car);
        Assert.Equal(CamMode.Follow, Watch.mode);
        Play.Do("wait 3");
        Assert.InRange((Scn.tm.position - Car.position).magnitude, 2.35f, 2.45f);
    }

    [Fact]
    public void ShakeWearsOff_CameraBackWhereItWas()
    {
        Rig();
        Play.Do("wait 3");
        Vector3 pos = Scn.tm.position;
        Quaternion rot = Scn.tm.rotation;
        Scn.shaker.add(1, 1, 20f, 5f, 10f, 0f, 20f);
        Play.Do("wait 0.1");
        // The shaker reports one live shock, which has already tilted the camera by more than half
        // a degree.
        Assert.Equal(1, Scn.shaker.lives);
        Assert.True(Quaternion.Angle(rot, Scn.tm.rotation) > 0.5f);
        // Frames run one at a time until no shock is alive, at most 600, so the loop ends even if
        // the shock never wears off.
        for (int i = 0; i < 600 && Scn.shaker.lives > 0; i++) EngineHost.Frame();
        Assert.Empty(Scn.shaker.shocks);
        // Once the shock is gone, the rotation is back within 0.05 degrees and the position within
        // 0.01 of where they were before.
        Assert.True(Quaternion.Angle(rot, Scn.tm.rotation) < 0.05f);
        Assert.True((Scn.tm.position - pos).magnitude < 0.01f);
    }
}
