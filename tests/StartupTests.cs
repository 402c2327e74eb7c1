/*
 * Drives PIYR launches with scripted commands and checks the printed screens. Screens cuts the
 * output at each "> screen", so the commands after a screen, and what they print, share that
 * screen's piece. Stats lists the logged tutorial step values in order. Tests that keep one data
 * path launch again on it to check what the first run kept. One test builds the tutorial
 * in-process and calls its private SetButton by reflection.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

// PIYR start-up: camera permission, tour, tutorial, alerts, marker modes, menus, height.
public class StartupTests
{
    // Skip in the tutorial's first step; OK removes the welcome alert in front of the marker question.
    const string Played = "wait 5; click Icon 3; click Play", Skipped = Played + "; click Skip; click OK";
    const string Alert = "Alerts/Alert(Clone)/Message: ", Camera = Alert + "The camera is needed", Welcome = Alert + "<b>Welcome</b>";
    const string Tour = "newfeatures_title: What's new", Question = "Do you have the printed catalogue at hand?";
    const string NoPermission = "DEVICE_CAMERA_PERMISSION=false", Rationale = "DEVICE_RATIONALE=true";

    // Each `screen` and what followed it; [0] is what came before the first.
    static string[] Screens(string output) => output.Split("> screen");

    /// <summary>
    /// Example: output holding "piyr_tutorial": "1" and later "piyr_tutorial": "-1" gives "1 -1".
    /// </summary>
    static string Stats(string output) => string.Join(" ", Regex.Matches(output, "\"piyr_tutorial\": \"(-?\\d+)\"").Select(m => m.Groups[1].Value));

    [Fact]
    public void CameraAskedAllowedGoesOn()
    {
        // Permission is granted mid-run, and focus true stands for coming back to the app, so s[2]
        // shows whether start-up went on.
        string[] s = Screens(Harness.Play("wait 2; screen; set DEVICE_CAMERA_PERMISSION=true; focus true; wait 5; screen", NoPermission));
        Assert.Contains("> wait 2\nactivity: requestPermissions android.permission.CAMERA", s[0]);
        Assert.Contains("Camera pos=(0.00, 100.00, 0.00)", s[2]);
        Assert.Contains(Tour, s[2]);
    }

    [Fact]
    public void CameraDeniedAlertsAllowOpensSettingsRechecksOnReturnBackQuits()
    {
        // A click after a screen prints into that screen's piece, so the settings activity opened
        // by Allow is checked in s[1].
        string[] s = Screens(Harness.Play("wait 2; screen; click Allow; wait 0.5; screen; focus true; wait 0.5; screen; click Back", NoPermission, Rationale));
        Assert.Contains(Camera + " to show products in your room.", s[1]);
        Assert.Contains("Allow\nactivity: startActivity Intent { act=android.settings.APPLICATION_DETAILS_SETTINGS dat=package:org.example.host }", s[1]);
        Assert.DoesNotContain(Alert, s[2]);
        // Coming back with focus rechecks the still denied permission, and the alert returns.
        Assert.Contains(Camera, s[3]);
        Assert.Contains("> click Back\nhost: quitPlugin", s[3]);
        // The Android recheck always offers settings; a denial without it is the native callback's.
        Assert.Contains("IOSCallback granted:f\nhost: quitPlugin", Harness.Play("wait 2; send PermissionsController IOSCallback granted:f", NoPermission));
    }

    [Fact]
    public void UntranslatedAlertKeyShownAsItIs()
    {
        // Only the language file, two keys taken out.
        string assets = Harness.NewDataPath().ToString(), gb = Path.Combine("Languages", "en_GB.xml");
        Directory.CreateDirectory(Path.Combine(assets, "Languages"));
        // Every line naming the permission message key, or ending a key in _Allow", is dropped, so
        // both strings have no translation.
        File.WriteAllLines(Path.Combine(assets, gb), File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets", gb))
            .Where(l => !l.Contains("\"modal_Camera_permission\"") && !l.Contains("_Allow\"")));
        string s = Screens(Harness.Play("wait 2; screen", NoPermission, Rationale, "PLAYER_STREAMING_ASSETS=" + assets))[1];
        // A missing key is shown as the key itself, in the message and, quoted, on the button.
        Assert.Contains(Alert + "modal_Camera_permission\n", s);
        Assert.Contains("\"modal_Camera_permission_Allow\"", s);
    }

    [Fact]
    public void TourPlayAtLastIconKeptThenTutorial()
    {
        var d = Harness.NewDataPath();
        string[] s = Screens(Harness.Play(d, "wait 5; screen; click Icon 2; screen; click Icon 3; screen; click Play"));
        Assert.Contains(Tour, s[1]);
        Assert.DoesNotContain("NewFeatures/Play", s[2]);
        Assert.Contains("NewFeatures/Play \"Play\"", s[3]);

        // On a second launch with the same data path the tour is not shown again, and the tutorial
        // welcome comes with a single step-1 log.
        string next = Harness.Play(d, "wait 5; screen");
        Assert.DoesNotContain(Tour, next);
        Assert.Contains(Welcome, next);
        Assert.Equal("1", Stats(next));
    }

    [Fact]
    public void StartPagesEndAtLastPageInBothModes()
    {
        // With Yes, two Arrow Right clicks run through the pages. The first page has no Arrow
        // Left, the middle one has no bottom bar, and the last has no Arrow Right but shows the
        // full bars.
        string[] s = Screens(Harness.Play(Skipped + "; click Yes; screen; click Arrow Right; wait 0.5; screen; click Arrow Right; wait 0.5; screen"));
        Assert.DoesNotContain("Arrow Left", s[1]);
        Assert.Contains("Arrow Left", s[2]);
        Assert.DoesNotContain("Bottom Bar", s[2]);
        Assert.DoesNotContain("Arrow Right", s[3]);
        foreach (string shown in new[] { "FAQButton", "UseCatalogueButton", "Bar/Hamburger", "Bottom Bar/" })
            Assert.Contains(shown, s[3]);

        // Without the marker the one page left is the last.
        string without = Screens(Harness.Play(Skipped + "; click No; click Arrow Right; wait 0.5; screen"))[1];
        Assert.DoesNotContain("Arrow", without);
        Assert.Contains("Bottom Bar/", without);
    }

    // In-process: a button slot left unassigned, which the scene never leaves.
    [Fact]
    public void AnUnassignedTutorialButtonSlotLeavesTheOthersReachable()
    {
        var go = new UnityEngine.GameObject("Tutorial");
        var add = new UnityEngine.GameObject("Add Button").AddComponent<UnityEngine.UI.Button>();
        add.interactable = false;
        // add starts non-interactable, so the assert below shows that SetButton reached it past
        // the null first slot.
        var tutorial = GuiHelperTests.Add<TutorialController>(go, "_buttons", new[] { null, add });
        go.SetActive(true);
        // SetButton is private, so it is fetched by name and invoked with the button's name and
        // true.
        typeof(TutorialController).GetMethod("SetButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tutorial, new object[] { "Add Button", true });
        Assert.True(add.interactable);
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void TutorialStepsInOrderThenLive()
    {
        // Each item is dragged by one finger, then turned by a second finger moved around the
        // first.
        string output = Harness.Play(Played + "; click OK; click Add Button; click Living room; screen; click 81234567; wait 1.5; screen; "
            + "touch 0 540 960; touch 0 540 1020; screen; touch 0 540 1071; release 0; "
            + "touch 0 540 960; touch 1 640 960; touch 1 640 910; screen; touch 1 540 860; release 0; release 1; "
            + "click Add Button; click Living room; click 82345678; wait 1.5; touch 0 429 960; touch 0 429 1071; release 0; "
            + "touch 0 429 960; touch 1 529 960; touch 1 429 1060; release 0; release 1; screen; click Swap_button; click 83456789; wait 1; screen; wait 2; screen; click Start; screen");
        Assert.Equal("1 2 3 4 5 6 7 8 9 10", Stats(output));
        string[] s = Screens(output);
        Assert.Contains("Add Button \"\"\n", s[1]);
        Assert.Contains("My rooms\" disabled", s[1]);
        Assert.Contains("Sofas \"Sofas\" disabled", s[1]);
        Assert.Contains("Item(Clone) \"81234567\"\n", s[1]);
        Assert.Contains("Container(Clone) pos=(0.00, -150.00, 0.00) rot=(0.00, 0.00,", s[2]);
        // Short of the targets (10.8 units, 27°) nothing snaps.
        Assert.Contains("pos=(0.00, -150.00, 10.83)", s[3]);
        // The second finger moved from (640, 960) to (640, 910) around the first at (540, 960):
        // atan2(50, 100) is 26.57 degrees.
        Assert.Contains("rot=(0.00, 26.57,", s[4]);
        // Carried past the targets, the first item snaps to z 20 and 90 degrees; the second item
        // ends at x -20, turned 270.
        Assert.Contains("pos=(0.00, -150.00, 20.00) rot=(0.00, 90.00, 0.00)", s[5]);
        Assert.Contains("pos=(-20.00, -150.00, 20.00) rot=(0.00, 270.00, 0.00)", s[5]);
        // The fingers on the tutorial's photo left the first launch's pages behind it where they were.
        Assert.DoesNotContain("Bottom Bar/", s[5]);
        // s[6] follows the swap with no alert; after two more seconds s[7] shows both containers
        // and Well done.
        Assert.DoesNotContain(Alert, s[6]);
        Assert.Equal(2, Regex.Matches(s[7], "Container\\(Clone\\) pos=").Count);
        Assert.Contains(Alert + "<b>Well done</b>", s[7]);
        // After Start the models are gone, nothing is disabled and the marker question is up.
        Assert.DoesNotContain("model ", s[8]);
        Assert.DoesNotContain("disabled", s[8]);
        Assert.Contains(Alert + Question, s[8]);
    }

    [Fact]
    public void SkipEndsRestartBeginsDoneKept()
    {
        var d = Harness.NewDataPath();
        string output = Harness.Play(d, Skipped + "; click No; click Arrow Right; screen; click Hamburger; click Restart Tutorial; screen");
        // The values follow the clicks: 1 at Play, 10 when Skip ends the tutorial, then -1 and 1
        // as Restart Tutorial begins it again.
        Assert.Equal("1 10 -1 1", Stats(output));
        string[] s = Screens(output);
        Assert.DoesNotContain("disabled", s[1]);
        Assert.DoesNotContain("Portrait/Skip", s[1]);
        Assert.Contains(Welcome, s[2]);
        Assert.Contains("Portrait/Skip \"Skip\"", s[2]);

        // A later launch shows the bars at once.
        string next = Harness.Play(d, "wait 5; screen");
        // The skip was kept, so the next launch logs no step and shows the bars together with the
        // marker question.
        Assert.Contains(Alert + Question, next);
        Assert.DoesNotContain("piyr_tutorial", next);
        Assert.Contains("Bottom Bar/Photo Button \"Photo\"\n", next);
    }

    [Fact]
    public void OnlyFrontAlertShowsRemovalShowsNext()
    {
        string[] s = Screens(Harness.Play(Played + "; click Skip; screen; click OK; screen; click Yes; screen"));
        // There is one message per screen: the welcome alone, then after OK only the marker
        // question.
        Assert.Single(Regex.Matches(s[1], "Message: "));
        Assert.Contains(Welcome, s[1]);
        Assert.Contains(Alert + Question, s[2]);
        Assert.Single(Regex.Matches(s[2], "Message: "));
        Assert.Contains("> click Yes\nhost: logStats piyr>start", s[2]);
        Assert.DoesNotContain("Alert(Clone)", s[3]);
    }

    [Fact]
    public void YesMarkerNoMarkerlessClearsPlaced()
    {
        var d = Harness.NewDataPath();
        // This launch only finishes the tutorial, so the next one on the same data path starts
        // live.
        Harness.Play(d, Skipped);
        string[] s = Screens(Harness.Play(d, "wait 5; click No; marker found; click Add Button; click Living room; click Side table, white; wait 1.5; marker lost; screen; "
            + "click UseCatalogueYes; marker found; screen"));
        // s[0] runs up to the first screen and holds the No log and both marker events.
        Assert.Contains("No\nhost: logStats piyr>start {\"piyr_type\" : \"without", s[0]);
        // Without the marker the object tracker is stopped: the marker is neither found nor lost, and the product stays shown.
        Assert.Contains("> marker found\nmarker: 0 target(s) changed", s[0]);
        Assert.Contains("> marker lost\nmarker: 0 target(s) changed", s[0]);
        Assert.DoesNotContain(" hidden", s[1]);
        Assert.Contains("pos=(0.00, 150.00, 0.00) rot=(89.98", s[1]);
        Assert.Contains("Container(Clone)/model", s[1]);
        // Yes logs the with_ type and turns tracking on, so the next marker found reports two
        // targets.
        Assert.Contains("Yes\nhost: logStats piyr>start {\"piyr_type\" : \"with_", s[1]);
        Assert.Contains("> marker found\nmarker: 2 target(s) changed", s[1]);
        Assert.Contains("Camera pos=(0.00, 150.00, 0.00) rot=(0.00, 0.00", s[2]);
        // Switching to the marker clears the product that was placed without it.
        Assert.DoesNotContain("model ", s[2]);
    }

    [Fact]
    public void MarkerModelShownWhileFoundAndFreeze()
    {
        string[] s = Screens(Harness.Play(Skipped + "; click Yes; click Arrow Right; wait 0.5; click Arrow Right; wait 0.5; "
            + "click Categories Button; click Category 8; click 81234567; wait 1.5; screen; marker found; screen; marker extended; screen; marker lost; screen; "
            + "click Freeze; screen; click Freeze; screen"));
        // Shared by four checks; only a trailing " hidden" tells them apart. The model is hidden
        // before the marker is found, shown while it is found and extended, and hidden again once
        // it is lost.
        const string model = "Models/model pos=(0.00, 0.00, 0.00) rot=(0.00, 180.00, 0.00) scale=(4.46, 4.46, 4.46)";
        Assert.Contains(model + " hidden\n", s[1]);
        Assert.Contains(model + "\n", s[2]);
        Assert.Contains(model + "\n", s[3]);
        Assert.Contains(model + " hidden\n", s[4]);
        // The first Freeze pauses the video and the second resumes it.
        Assert.Contains("video paused", s[5]);
        Assert.DoesNotContain("video paused", s[6]);
    }

    [Fact]
    public void MenuStatesAndMenusClosing()
    {
        string[] s = Screens(Harness.Play(Skipped + "; click No; click Arrow Right; click Categories Button; screen; click Categories Button; screen; "
            + "click Categories Button; click Category 8; screen; key Escape; wait 0.1; screen; key Escape; wait 0.1; screen; click Hamburger; screen; click Hamburger; "
            + "click Categories Button; click Category 8; click 81234567; wait 1.5; click Item Button; screen; click Categories Button; screen; "
            + "click Add Button; click Living room; click Back; screen; click Back; click Favourites Button; click Gallery Button; screen"));
        // s[1] has the categories open and s[2] has them closed again. s[3] shows products from a
        // category, and each Escape goes back one level, in s[4] and then s[5].
        const string categories = "Categories/Category 8", products = "Products/Products_title: Living room";
        Assert.Contains(categories, s[1]);
        Assert.DoesNotContain("Bottom Menu", s[2]);
        Assert.Contains(products, s[3]);
        Assert.Contains(categories, s[4]);
        Assert.DoesNotContain("Bottom Menu", s[5]);
        Assert.Contains("Menu/Menu_height", s[6]);
        // The hamburger menu, opened and closed again, is gone when the product info shows.
        Assert.DoesNotContain("Hamburger Menu", s[7]);
        Assert.Contains("Product Info/", s[7]);
        Assert.Contains(categories, s[8]);
        // Back closed products, so categories stay open.
        Assert.Contains("CategoryMenu/Content/Living room", s[9]);
        Assert.DoesNotContain("ProductsMenu", s[9]);
        Assert.Contains("GalleryMenu/Back", s[10]);
        Assert.DoesNotContain("FavouritesMenu", s[10]);
    }

    [Fact]
    public void HeightConvertsCarriesCapsAndIsKept()
    {
        var d = Harness.NewDataPath();
        // The height starts metric; after Imperial, the same m and cm fields take feet and inches.
        string[] s = Screens(Harness.Play(d, Skipped + "; click No; click Arrow Right; click Hamburger; screen; type \"Height cm\" 250; screen; "
            + "click Imperial; screen; type \"Height m\" 5; type \"Height cm\" 14; screen; type \"Height m\" 12; screen; type \"Height m\" \"\"; screen"));
        // A later launch on the same data path adds one more screen, to check what was kept.
        s = s.Append(Screens(Harness.Play(d, "wait 5; click Hamburger; screen"))[1]).ToArray();
        // Each entry is m, cm and unit for s[1] onward. 1 m 19 plus 250 cm carries to 3 m 50,
        // which shows as 11 ft 6 in imperial. 5 ft 14 in carries to 6 ft 2, 12 ft caps at 9, an
        // empty field gives 0 ft, and the next launch keeps 0 ft 2.
        string[] heights = { "1 19 m", "3 50 m", "11 6 ft", "6 2 ft", "9 2 ft", "0 2 ft", "0 2 ft" };
        for (int i = 0; i < heights.Length; i++)
        {
            string[] h = heights[i].Split(' ');
            foreach (string field in new[] { "Height m: " + h[0], "Height cm: " + h[1], "Unit m: " + h[2] })
                Assert.Contains(field + "\n", s[i + 1]);
        }
    }
}
