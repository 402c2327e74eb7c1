/*
 * Drives the product flow through the start and reads the printed screens, where each line is a UI
 * element, model or target with its path and state; the output is split at each "end screen".
 * Choose skips the menus by sending the state switch, the category and the product id straight to
 * the objects. Turn is a two-finger gesture that rotates a placed model. The last three tests run
 * in process: they build the objects they need by hand and set private fields by reflection.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The products.xml flow: product menu, placing through ExternalAssetController, repose, the info tray, image targets, debug overlays.
public class ProductListTests
{
    const string Menu = "text Canvas Portrait/Bottom Menu/Products/";
    const string Content = "Canvas Portrait/Bottom Menu/Products/Content/", Item = "button " + Content;
    /// <summary>
    /// A model placed at the origin under the image target; the tests append the expected rot,
    /// scale and "hidden" to this prefix.
    /// </summary>
    const string Model = "model ImageTarget/Models/model pos=(0.00, 0.00, 0.00) ";
    const string Debug = "text Canvas Portrait/Top Bar/Debug/Debug Texts/";
    // Both fingers near the model, the first on it, so neither drags it away while the other is up.
    const string Turn = "touch 0 540 960; touch 1 740 960; touch 1 640 1060; release 1; release 0; wait 0.2";

    /// <summary>
    /// s[i] holds everything printed before the i-th screen ends, including the output of earlier
    /// commands; one last piece follows the final screen.
    /// </summary>
    static string[] Screens(string output) { return output.Split("end screen"); }

    static string Choose(string category, string id)
    {
        // Each product's object is named by its id, so the id is where SetActiveProduct is sent.
        return "send FSM SwitchState SelectItem; send ExternalAssetController SetProducts " + category + "; send " + id + " SetActiveProduct";
    }

    [Fact]
    public void ACategoryListsItsProductsWithTitleAndThumbnails()
    {
        // Three right arrows page the start screen to its end before the categories are opened.
        string[] s = Screens(Harness.Play("wait 6; click \"Arrow Right\"; click \"Arrow Right\"; click \"Arrow Right\"; wait 0.5; "
            + "click \"Categories Button\"; click \"Category 0\"; wait 0.3; screen; click \"Categories Button\"; click \"Category 3\"; wait 0.3; screen"));
        Assert.Contains(Menu + "Products_title: Sofas\n", s[0]);
        Assert.Contains(Item + "10234567 \"\"\nimage " + Content + "10234567/Thumbnail 8x8\n", s[0]);
        Assert.Contains(Item + "11345678 \"\"\nimage " + Content + "11345678/Thumbnail 8x8\n", s[0]);
        Assert.Contains(Menu + "Products_title: Bookcases\n", s[1]);
        Assert.Contains(Item + "40678912 \"\"\nimage " + Content + "40678912/Thumbnail 8x8\n", s[1]);
        // No id starting with 1 remains, so Category 3 replaced the sofas rather than adding to
        // them.
        Assert.DoesNotContain("Content/1", s[1]);
    }

    [Fact]
    public void AHeldArrowScrollsTheListUntilReleasedOrAtItsEnd()
    {
        // The touch at 1040 560 is held on the right arrow: the 0.2 s hold is released early, and
        // the 2 s hold runs to the end of the list.
        string[] s = Screens(Harness.Play("wait 6; click \"Arrow Right\"; click \"Arrow Right\"; click \"Arrow Right\"; wait 0.5; click \"Categories Button\"; "
            + "click \"Category 0\"; wait 0.3; screen; touch 0 1040 560; wait 0.2; release 0; screen; wait 0.3; screen; touch 0 1040 560; wait 2; screen"));
        const string left = "image Canvas Portrait/Bottom Menu/Products/Scroll Left", right = "image Canvas Portrait/Bottom Menu/Products/Scroll Right";
        Assert.DoesNotContain(left, s[0]);
        Assert.Contains(right + "\n", s[0]);
        // The left arrow's line once scrolling has begun; finding it unchanged 0.3 s after the
        // release shows the list stopped when the finger lifted.
        string shown = Regex.Match(s[1], left + ".*\n").Value;
        Assert.NotEqual("", shown);
        Assert.Contains(shown, s[2]);
        Assert.Contains(left, s[3]);
        // At the end of the list the right arrow is gone and the left one remains.
        Assert.DoesNotContain(right, s[3]);
    }

    [Fact]
    public void TheListIsTrimmedToTheAssetListOnceItArrivesAndAnUnlistedProductIsNotPlaced()
    {
        // The category's title comes with the downloaded translations, after the asset list; so that the list shows before,
        // the shipped assets with the title in the language file.
        string assets = Harness.NewDataPath().FullName, shipped = Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets");
        foreach (string f in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
        {
            // The relative path keeps its leading separator, so concatenation rebuilds the folder
            // tree under the copy; each folder is created before its files are copied in.
            Directory.CreateDirectory(Path.GetDirectoryName(assets + f.Substring(shipped.Length)));
            File.Copy(f, assets + f.Substring(shipped.Length));
        }
        string gb = Path.Combine(assets, "Languages", "en_GB.xml");
        // The title is inserted before the closing tag, so category 0 has a title before anything
        // is downloaded.
        File.WriteAllText(gb, File.ReadAllText(gb).Replace("</Language>", "<Text key=\"Products_title_0\">Sofas</Text></Language>"));
        string o = Harness.Play("wait 0.3; send FSM SwitchState SelectItem; send ExternalAssetController SetProducts 0; wait 0.2; screen; wait 6; "
            + "send 10234567 SetActiveProduct; wait 1; send FSM SwitchState SelectItem; send 15678901 SetActiveProduct; wait 1; screen; "
            + "send ExternalAssetController SetProducts 0; wait 0.2; screen", "PLAYER_STREAMING_ASSETS=" + assets);
        string[] s = Screens(o);
        // Before the asset list arrives, the shipped list still shows 15678901.
        Assert.Contains(Item + "15678901 \"\"", s[0]);
        Assert.Contains("\"model_chosen\",  \"product\" : \"15678901\"", o);
        // The product is chosen but never rendered: once the asset list is in, 15678901 is not on
        // it and no model appears.
        Assert.DoesNotContain("\"model_rendered\",  \"product\" : \"15678901\"", o);
        Assert.DoesNotContain(Model, s[1]);
        Assert.Contains(Item + "10234567", s[2]);
        Assert.DoesNotContain("15678901", s[2]);
    }

    [Fact]
    public void TheTitleIsLaidOutRightToLeftAndAnUnknownCategoryThrows()
    {
        string o = Harness.Play("wait 6; send FSM SwitchState SelectItem; send ExternalAssetController SetProducts 1; wait 0.2; screen; "
            + "send ExternalAssetController SetProducts 12; wait 0.2; screen", "HOST_LOCALE=ar_AE");
        string[] s = Screens(o);
        // Under ar_AE the title is compared in the form the right-to-left layout prints.
        Assert.Contains(Menu + "Products_title: نيعارذب يسارك\n", s[0]);
        // Category 12 has no title key, so the error is logged and the previous title and list
        // stay on screen.
        Assert.Contains("error: System.Collections.Generic.KeyNotFoundException: The given key 'Products_title_12'", s[1]);
        Assert.Contains(Menu + "Products_title: نيعارذب يسارك\n", s[1]);
        Assert.Contains(Item + "20456789", s[1]);
    }

    [Fact]
    public void AChosenProductIsPlacedOnTheMarkerAndHiddenUntilItIsFound()
    {
        string o = Harness.Play("wait 6; " + Choose("3", "40678912") + "; wait 1; screen; marker found; screen");
        string[] s = Screens(o);
        Assert.Contains("host: logStats piyr>product {\"piyr_model_event\" : \"model_chosen\",  \"product\" : \"40678912\"}", o);
        Assert.Contains("host: logStats piyr>product {\"piyr_model_event\" : \"model_rendered\",  \"product\" : \"40678912\"}", o);
        // With the marker, the model gets rot 180 and scale 4.46 and stays hidden until the marker
        // is found; choosing a product closes the product menu, so no title is shown.
        Assert.Contains(Model + "rot=(0.00, 180.00, 0.00) scale=(4.46, 4.46, 4.46) hidden\n", s[0]);
        Assert.DoesNotContain("Products_title", s[0]);
        Assert.Contains(Model + "rot=(0.00, 180.00, 0.00) scale=(4.46, 4.46, 4.46)\n", s[1]);
    }

    [Fact]
    public void OfflineTheModelButtonsAreDisabledAndThePopupShowsForTwoSeconds()
    {
        // set DEVICE_NETWORK=false takes the device offline during the run. The first screen comes
        // 0.8 s after choosing and the second 3 s later, past the popup's two seconds.
        string[] s = Screens(Harness.Play("wait 6; set DEVICE_NETWORK=false; click \"Arrow Right\"; click \"Arrow Right\"; click \"Arrow Right\"; wait 0.5; "
            + Choose("9", "90345678") + "; wait 0.8; screen; wait 3; screen; set DEVICE_NETWORK=true; " + Choose("9", "90345678") + "; wait 0.8; screen"));
        foreach (string b in new[] { "Repose Button \"Reset\"", "Photo Button \"Photo\"", "Item Button \"Info\"" })
        {
            Assert.Contains("button Canvas Portrait/Bottom Bar/" + b + " disabled\n", s[0]);
            Assert.Contains("button Canvas Portrait/Bottom Bar/" + b + " disabled\n", s[1]);
            Assert.Contains("button Canvas Portrait/Bottom Bar/" + b + "\n", s[2]);
        }
        Assert.Contains("text Canvas Portrait/Internet Popup/popup_No_Internet: No internet connection", s[0]);
        // Its download fails offline; back online it is placed.
        Assert.DoesNotContain(Model, s[0]);
        Assert.DoesNotContain("popup_No_Internet", s[1]);
        Assert.DoesNotContain("popup_No_Internet", s[2]);
        // Once the network is back, the same choice enables the buttons and places the model.
        Assert.Contains(Model, s[2]);
    }

    [Fact]
    public void WithoutTheMarkerTheModelFacesTheCameraAtScaleOneScalesAndReposes()
    {
        string[] s = Screens(Harness.Play("wait 6; click UseCatalogueNo; " + Choose("9", "90345678") + "; wait 1; screen; " + Turn
            + "; screen; send ExternalAssetController ReposeObject; screen"));
        // Turn moves the second finger from (740, 960) to (640, 1060), so the line between the
        // fingers turns from (200, 0) to (100, 100), which is 45°. That shows as 0 to 315 here and
        // as 180 to 135 in the marker test; repose then restores the rotation but keeps the 0.95
        // scale.
        Assert.Contains(Model + "rot=(0.00, 0.00, 0.00) scale=(1.00, 1.00, 1.00)\n", s[0]);
        Assert.Contains(Model + "rot=(0.00, 315.00, 0.00) scale=(0.95, 0.95, 0.95)\n", s[1]);
        Assert.Contains(Model + "rot=(0.00, 0.00, 0.00) scale=(0.95, 0.95, 0.95)\n", s[2]);
    }

    [Fact]
    public void ReposeRestartsTrackingAndResetsTheModelAndRemoveObjectsKeepsImageTargetFound()
    {
        string[] s = Screens(Harness.Play("wait 6; " + Choose("3", "40678912") + "; wait 1; marker extended; " + Turn
            + "; screen; send ExternalAssetController ReposeObject; screen; send ExternalAssetController RemoveObjects; wait 0.2; screen",
            "DEVICE_DEBUG_BUILD=true"));
        // marker extended puts the target into extended tracking. Repose restarts tracking, so
        // that state is gone and the model is back at 180° and hidden.
        Assert.Contains(Model + "rot=(0.00, 135.00, 0.00) scale=(4.46, 4.46, 4.46)\n", s[0]);
        Assert.Contains("\"CatalogueCover\" EXTENDED_TRACKED", s[0]);
        Assert.Contains(Model + "rot=(0.00, 180.00, 0.00) scale=(4.46, 4.46, 4.46) hidden\n", s[1]);
        Assert.DoesNotContain("EXTENDED_TRACKED", s[1]);
        Assert.DoesNotContain("model ", s[2]);
        // RemoveObjects leaves no model and an empty Object Debug text; the debug-build setting is
        // what makes these texts print.
        Assert.Contains(Debug + "Object Debug: \n", s[2]);
    }

    [Fact]
    public void TheInfoTrayShowsTheGroupedArticleNumberTitleTypeAndThumbnail()
    {
        // ProductSelectedFromMenu takes the product straight from its id, and the 1.5 s wait lets
        // it load before the tray opens.
        string s = Harness.Play("wait 6; send ExternalAssetController ProductSelectedFromMenu 40678912; wait 1.5; send FSM SwitchState ItemInfo; wait 0.2; screen");
        const string tray = "Canvas Portrait/Bottom Menu/Product Info/";
        // The eight-digit id is printed in groups of three, three and two.
        Assert.Contains("text " + tray + "Id: 406.789.12\n", s);
        // As ExternalAssetController.AddProducts maps the details: Name = name, Type = itemname.
        Assert.Contains("text " + tray + "Title: Bookcase, white\n", s);
        Assert.Contains("text " + tray + "Type: BOOKCASE\n", s);
        Assert.Contains("image " + tray + "Thumbnail 8x8\n", s);
    }

    [Fact]
    public void OnceVuforiaStartsTheDataSetIsCopiedOntoTheTrackingHandlerAndActivated()
    {
        // At 0.2 s only one target exists, and a marker found at that point changes none.
        string o = Harness.Play("wait 0.2; screen; marker found; wait 2.5; screen; marker found; screen");
        string[] s = Screens(o);
        const string target = "target ImageTarget \"CatalogueCover\" ";
        Assert.Single(Regex.Matches(s[0], "target "));
        Assert.Contains("marker: 0 target(s) changed", s[1]);
        // After 2.5 s there are two targets named CatalogueCover, both NOT_FOUND; the next marker
        // found turns both to TRACKED.
        Assert.Equal(2, Regex.Matches(s[1], target + "NOT_FOUND\n").Count);
        Assert.Equal(2, Regex.Matches(s[1], "target ").Count);
        Assert.Contains("marker: 2 target(s) changed", s[2]);
        Assert.Equal(2, Regex.Matches(s[2], target + "TRACKED\n").Count);
    }

    [Fact]
    public void DebugTextsFollowTheCameraTheModelAndTheLastPlacedModel()
    {
        string[] s = Screens(Harness.Play("wait 6; screen; click UseCatalogueNo; wait 0.2; screen; " + Choose("9", "90345678") + "; wait 1; " + Turn + "; screen",
            "DEVICE_DEBUG_BUILD=true"));
        // The text's line break is printed escaped as \n; the camera is at height 100 with the
        // marker and at 150 without it.
        Assert.Contains(Debug + "Camera Transform: (0.0, 100.0, 0.0)\\n(90.0, 0.0, 0.0)\n", s[0]);
        Assert.Contains(Debug + "Camera Transform: (0.0, 150.0, 0.0)\\n(90.0, 0.0, 0.0)\n", s[1]);
        Assert.Contains(Debug + "Object Transform: (0.0, 0.0, 0.0)\\n(0.0, 315.0, 0.0)\n", s[2]);
        // Object Debug prints one decimal, so the 0.95 scale shows as 0.9.
        Assert.Contains(Debug + "Object Debug: pos: (0.0, 0.0, 0.0)\\nrot: (0.0, 315.0, 0.0)\\nsca: (0.9, 0.9, 0.9)\n", s[2]);
    }

    // In-process: a renderer of several materials (a bundle gives each one) and a repose before anything is placed.
    [Fact]
    public void TheEnvironmentMapReachesEachMaterialThatTakesIt()
    {
        GameObject env = new GameObject("EnvironmentController"), model = new GameObject("model"), eac = new GameObject("ExternalAssetController");
        // Kept inactive so that the component added to it is not started before
        // ApplyEnvironmentMap is called directly.
        eac.SetActive(false);
        Texture map = new Texture2D(1, 1);
        GuiHelperTests.Add<EnvironmentController>(env, "_environmentMap", map);
        env.SetActive(true);
        Material plain = new Material(Shader.Find("Standard")), mapped = new Material(Shader.Find("Standard"));
        // Setting the property, even to null, is what makes this material take the map; plain
        // never gets the property.
        mapped.SetTexture("_RSRM", null);
        // The renderer's private material list is set by reflection so that it holds both
        // materials.
        typeof(Renderer).GetField("_materials", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model.AddComponent<MeshRenderer>(), new[] { plain, mapped });
        eac.AddComponent<ExternalAssetController>().ApplyEnvironmentMap(model);
        Assert.Same(map, mapped.GetTexture("_RSRM"));
        Assert.False(plain.HasProperty("_RSRM"));
    }

    [Fact]
    public void ReposeBeforeAnythingIsPlacedMovesNothing()
    {
        // Passes when ReposePosition returns without throwing while no model is under Models.
        new GameObject("Models").AddComponent<ObjectManipulationController>().ReposePosition();
    }

    [Fact]
    public void ObjectDebugSwitchesItselfOffWhenAReferenceIsMissing()
    {
        GameObject go = new GameObject("Object Debug");
        ObjectDebugBehaviour odb = go.AddComponent<ObjectDebugBehaviour>();
        FieldInfo text = typeof(ObjectDebugBehaviour).GetField("_debugText", BindingFlags.Instance | BindingFlags.NonPublic);
        text.SetValue(odb, go.AddComponent<Text>());
        // Only the text and marker-tracking references are set; after one frame the behaviour has
        // disabled itself.
        typeof(ObjectDebugBehaviour).GetField("_markerTracking", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(odb, go.transform);
        Player.Frame(0.1f);
        Assert.False(odb.enabled);
        // Destroyed so the object does not linger for later tests in this process.
        Object.DestroyImmediate(go);
    }
}
