/*
 * Launches the host end to end and checks what each scene shows once it has started, judged by the
 * text the run prints. Two tests go through Harness.Play, which takes a script of commands and
 * settings. The offline test drives its own process instead, so it can read one screen, start the
 * service on the same port and then carry on in the same run.
 */
using System.Diagnostics;
using Xunit;

// The start: each scene's start-up as the host launches it.
public class StartTests
{
    [Fact]
    public void PiyrDownloadsTheCatalogueAndShowsTheNewFeaturesTour()
    {
        string output = Harness.Play("wait 5; screen");
        Assert.Contains("host: pluginLoadCompleted", output);
        Assert.Contains("text Canvas Portrait/NewFeatures/newfeatures_title: What's new", output);
        Assert.DoesNotContain("There is no internet connection", output);
        // The pager's content starts at its first page, before Start has built the snap points.
        Assert.DoesNotContain("error:", output);
    }

    [Fact]
    public void PiyrWithoutTheServiceAlertsAndRetryGoesOnOnceItIsBack()
    {
        // A free port with no service on it makes the catalogue download fail until StartService
        // binds that same port.
        int port = Harness.FreePort();
        Process p = Harness.Launch(Harness.NewDataPath(), "HOST_SERVICE_DOMAIN=http://127.0.0.1:" + port);
        p.StandardInput.WriteLine("wait 5\nclick Add Button\nscreen");
        // Reading stops at "end screen" rather than at the end of the stream, because the process
        // stays alive waiting for more input.
        string before = "", line;
        while ((line = p.StandardOutput.ReadLine()) != null && line != "end screen") before += line + "\n";
        Assert.Contains("Message: There is no internet connection. Check it and try again.", before);
        Assert.Contains("\"Try again\"", before);
        // The splash under the alert covers what is behind it.
        Assert.Contains("> click Add Button\nno such button", before);
        Assert.DoesNotContain("newfeatures_title", before);

        Harness.StartService(port);
        // quit ends the process, so ReadToEnd below returns.
        p.StandardInput.WriteLine("click Try again\nwait 5\nscreen\nquit");
        string after = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.Contains("text Canvas Portrait/NewFeatures/newfeatures_title: What's new", after);
        Assert.DoesNotContain("There is no internet connection", after);
    }

    [Fact]
    public void WiyrLoadsTheLocalesRoomWithTheCameraAtItsOriginAndADoorButton()
    {
        string gb = Harness.Play("wait 1; screen", "HOST_SCENE=WIYR");
        Assert.Contains("camera MoveController/Camera pos=(0.00, 1.60, -1.50) rot=(0.00, 20.00, 0.00)", gb);
        Assert.Contains("world button rootObject(Clone)/Wardrobe/TriggerA/AnimationButton(Clone)", gb);

        // en_US picks a different room: another camera start, and a button on the Cabinet rather
        // than on the Wardrobe.
        string us = Harness.Play("wait 1; screen", "HOST_SCENE=WIYR", "HOST_LOCALE=en_US");
        Assert.Contains("camera MoveController/Camera pos=(0.50, 1.70, -2.50) rot=(0.00, 330.00, 0.00)", us);
        Assert.Contains("world button rootObject(Clone)/Cabinet/TriggerA/AnimationButton(Clone)", us);
    }
}
