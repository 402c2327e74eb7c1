/*
 * Launches the WIYR scene through HOST_SCENE and checks the printed screens. The checks cover the
 * room placed from its bundle, camera moves from the gyroscope and the two sticks, the door
 * animation with the buttons that swap with it, and leaving to the host. Screens here splits on
 * "end screen", so s[0] is the first screen itself. Camera reads one screen's camera line into six
 * numbers. Some tests change or leave out the room bundle in a fresh data path to alter what is
 * placed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// WIYR, walk in a room: the room by locale, walking and looking, doors and their buttons, Home.
public class WiyrTests
{
    const string Scene = "HOST_SCENE=WIYR";
    const string Wardrobe = "rootObject(Clone)/Wardrobe/";

    static string[] Screens(string output)
    {
        return output.Split("end screen");
    }

    // The camera line's numbers: pos x, y, z, rot x, y, z.
    static float[] Camera(string screen)
    {
        Match m = Regex.Match(screen, @"camera MoveController/Camera pos=\((.*?)\) rot=\((.*?)\)");
        // Position and rotation are joined and parsed with the invariant culture. For example,
        // "pos=(0.50, 1.70, -2.50) rot=(0.00, 330.00, 0.00)" gives [0.5, 1.7, -2.5, 0, 330, 0].
        return (m.Groups[1].Value + ", " + m.Groups[2].Value).Split(", ").Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }

    [Fact]
    public void EnterTheRoom()
    {
        string o = Harness.Play("wait 1; screen", Scene);
        Assert.Contains("door " + Wardrobe + "Door pos=(1.50, 1.00, 1.79) rot=(0.00, 0.00, 0.00)", o);
        Assert.Contains("world button " + Wardrobe + "TriggerA/AnimationButton(Clone) pos=(1.80, 1.20, 1.65) rot=(0.00, 0.00, 0.00) scale=(0.15, 0.15, 0.15)", o);
        Assert.Contains("camera MoveController/Camera pos=(0.00, 1.60, -1.50) rot=(0.00, 20.00, 0.00)", o);
        Assert.Contains("toggle Canvas/Hamburger \"\" on", o);
        Assert.Contains("image Canvas/Instructions/InstructionImage \"instructions with gyroscope\"", o);
    }

    [Fact]
    public void AButtonOnAScaledTriggerKeepsTheSizeOfWhatItReplaces()
    {
        string assets = Harness.NewDataPath().FullName, room = Path.Combine("RoomBundles", "Android", "100000001");
        Directory.CreateDirectory(Path.Combine(assets, "RoomBundles", "Android"));
        // The trigger is scaled by 2 and its marker halved to 0.075, so the marker is still 0.15
        // in world scale; the button must keep that 0.15 rather than double it.
        File.WriteAllText(Path.Combine(assets, room), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", room))
            .Replace("TriggerA pos=0.3,1.2,-0.45", "TriggerA pos=0.3,1.2,-0.45 scale=2,2,2").Replace("TriggerA/Marker scale=0.15,0.15,0.15", "TriggerA/Marker scale=0.075,0.075,0.075"));
        string o = Harness.Play("wait 1; screen", Scene, "PLAYER_STREAMING_ASSETS=" + assets);
        Assert.Contains("world button " + Wardrobe + "TriggerA/AnimationButton(Clone) pos=(1.80, 1.20, 1.65) rot=(0.00, 0.00, 0.00) scale=(0.15, 0.15, 0.15)", o);
    }

    [Fact]
    public void AMissingRoomBundlePlacesNothing()
    {
        // A fresh, empty data path has no room bundle, so there is no door and the camera stays at
        // the origin.
        string o = Harness.Play("wait 1; screen", Scene, "PLAYER_STREAMING_ASSETS=" + Harness.NewDataPath().FullName);
        Assert.DoesNotContain("door ", o);
        Assert.Contains("camera MoveController/Camera pos=(0.00, 0.00, 0.00) rot=(0.00, 0.00, 0.00)", o);
    }

    [Fact]
    public void HelpShowsOnTheFirstLaunchOnly()
    {
        // Both launches share one data path, so the second sees that help was already shown.
        var data = Harness.NewDataPath();
        Assert.Contains("toggle Canvas/Hamburger \"\" on", Harness.Play(data, "wait 0.5; screen", Scene));
        string again = Harness.Play(data, "wait 0.5; screen", Scene);
        Assert.Contains("toggle Canvas/Hamburger \"\" off", again);
        Assert.DoesNotContain("InstructionImage", again);
    }

    [Fact]
    public void WalkAndLook()
    {
        // The gyroscope quaternion (0, 0.7071, 0, 0.7071) is a 90-degree turn about y; added to
        // the room's 20 it faces 110. The left stick is held at (240, 440) for one second.
        string[] s = Screens(Harness.Play("wait 1; gyro 0 0.7071 0 0.7071; touch 0 240 440; wait 0; screen; wait 1; release 0; wait 0.5; screen", Scene));
        Assert.Contains("image Canvas/TranslationStickRegion/Left Stick \"stick\" pos=(240.00, 440.00, 0.00)", s[0]);
        float[] c = Camera(s[1]);
        Assert.Equal("0.00 110.00 0.00", string.Format(CultureInfo.InvariantCulture, "{0:F2} {1:F2} {2:F2}", c[3], c[4], c[5]));
        // Pushed along the heading (110 degrees) from the room's origin (0, 1.6, -1.5).
        Assert.True(Math.Abs(Math.Atan2(c[0], c[2] + 1.5) * 180 / Math.PI - 110) < 3 && c[0] > 0.3, s[1]);
        // Walking keeps the eye height of 1.6.
        Assert.Equal(1.6f, c[1], 2);
        Assert.Contains("TriggerA/AnimationButton(Clone)", s[1]);
        Assert.Contains("billboard=(0.00, 110.00, 0.00)", s[1]);
    }

    [Fact]
    public void WithoutGyroscopeTheRightStickTurnsAndTilts()
    {
        // With DEVICE_GYRO=false the gyro's quarter turn, which would give yaw 110, does not
        // apply. The right-stick touch alone turns yaw to between 21 and 90 and tilts pitch into
        // 270 to 359.
        string o = Harness.Play("wait 1; gyro 0 0.7071 0 0.7071; touch 0 1000 420; wait 0.5; release 0; wait 0.2; screen", Scene, "DEVICE_GYRO=false");
        float[] c = Camera(o);
        Assert.True(c[3] > 270 && c[3] < 359 && c[4] > 21 && c[4] < 90, o);
        Assert.Contains("image Canvas/Instructions/InstructionImage \"instructions without gyroscope\"", o);
    }

    [Fact]
    public void SticksReadAtMostUnitLengthAndTheRotationStickHides()
    {
        string[] s = Screens(Harness.Play("wait 1; touch 1 1030 450; wait 0; screen; release 1; send MoveController ToggleRotationStick false; screen", Scene));
        // The touch at (1030, 450) is drawn at (981.42, 401.42), pulled back 48.58 on each axis,
        // so the stick stops at its edge.
        Assert.Contains("image Canvas/RotationStickRegion/Right Stick \"stick\" pos=(981.42, 401.42, 0.00)", s[0]);
        Assert.Contains("Left Stick", s[1]);
        Assert.DoesNotContain("Right Stick", s[1]);
    }

    [Fact]
    public void LerpSmoothsUntilToggledAndTheScreenOrientationCorrects()
    {
        string[] s = Screens(Harness.Play("wait 1; gyro 0 0.7071 0 0.7071; wait 0; screen; send MoveController ToggleLerp; gyro 0 0 0 1; wait 0; screen; "
            + "set DEVICE_ORIENTATION=LandscapeLeft; wait 0; screen", Scene));
        // One smoothed frame from 20 toward 110 reaches 88.40, which is 68.4 of the 90 degrees.
        Assert.Contains("camera MoveController/Camera pos=(0.00, 1.60, -1.50) rot=(0.00, 88.40, 0.00)", s[0]);
        // With smoothing off, the identity quaternion gives the room's 20 at once; LandscapeLeft
        // then adds 90 degrees of roll.
        Assert.Contains("camera MoveController/Camera pos=(0.00, 1.60, -1.50) rot=(0.00, 20.00, 0.00)", s[1]);
        Assert.Contains("camera MoveController/Camera pos=(0.00, 1.60, -1.50) rot=(0.00, 20.00, 90.00)", s[2]);
    }

    [Fact]
    public void SecondFingerOnTheSceneIsIgnored()
    {
        // The second finger on the scene must neither error nor stop the later left-stick push,
        // which moves the camera forward from z -1.5 past -1.3.
        string o = Harness.Play("wait 1; touch 0 540 1500; touch 1 540 1400; wait 0.2; release 1; release 0; wait 0.2; touch 0 240 440; wait 1; release 0; screen", Scene);
        Assert.DoesNotContain("error:", o);
        Assert.True(Camera(o)[2] > -1.3f, o);
    }

    [Fact]
    public void OpenAndCloseADoor()
    {
        // The first screen is taken right after the tap on TriggerA's button. The open door's
        // button is TriggerB's, tapped at (570, 721) to close the door again.
        string[] s = Screens(Harness.Play("wait 1; touch 0 826 774; release 0; screen; wait 0.4; touch 0 826 774; release 0; wait 3; screen; "
            + "touch 0 570 721; release 0; wait 3; screen", Scene));
        // Two frames in: 0.04 of the way on the sine curve (a straight line would have turned 3.6 degrees).
        Assert.Contains("door " + Wardrobe + "Door pos=(1.50, 1.00, 1.79) rot=(0.00, 359.65, 0.00) scale=(0.98, 1.96, 0.02) progress=0.04 inside=shown", s[0]);
        Assert.Contains("door " + Wardrobe + "Door pos=(1.00, 1.00, 1.30) rot=(0.00, 270.00, 0.00) scale=(0.98, 1.96, 0.02) progress=1.00 inside=shown", s[1]);
        Assert.Contains("world button " + Wardrobe + "TriggerB/AnimationButton(Clone) pos=(1.00, 1.20, 1.10)", s[1]);
        Assert.DoesNotContain("TriggerA", s[1]);
        // Closed again, the door's inside is hidden and TriggerA's button replaces TriggerB's.
        Assert.Contains("door " + Wardrobe + "Door pos=(1.50, 1.00, 1.79) rot=(0.00, 0.00, 0.00) scale=(0.98, 1.96, 0.02) progress=0.00 inside=hidden", s[2]);
        Assert.Contains("TriggerA/AnimationButton(Clone)", s[2]);
        Assert.DoesNotContain("TriggerB", s[2]);
        Assert.DoesNotContain("Failed to apply environment map", string.Concat(s));
    }

    [Fact]
    public void HomeQuitsToTheHost()
    {
        // Home leaves the scene by calling quitPlugin on the host.
        Assert.Contains("host: quitPlugin", Harness.Play("wait 0.5; click Home", Scene));
    }
}
