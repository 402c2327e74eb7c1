/*
 * Drives the app with text scripts of clicks, waits, touches and `screen` dumps through Harness,
 * then checks the printed output: screen dumps, host calls, analytics lines and opened links. Gyro
 * and Sofa are script prefixes that tests join in front of their own steps, and Box is the path of
 * a placed product's container. Screen cuts one dump out of the output. Each test plays its own
 * run, except the marker test, which launches the app itself against a local service and stops
 * that service partway through.
 */
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// PIYR's catalogue flow: browse the menus, place a product, move it, copy, delete and swap it, read its information.
public class CatalogueTests
{
    // First launch: the tour, the tutorial skipped, the printed catalogue at hand, the instruction pages to their end
    // (the bottom bar shows), then placing without the catalogue (gyro mode).
    const string Gyro = "wait 5; click Icon 3; click Play; wait 0.5; click Skip; wait 0.3; click OK; wait 0.3; click Yes; wait 0.3; "
        + "click Arrow Right; wait 0.5; click Arrow Right; wait 0.5; click UseCatalogueNo; wait 0.3; ";
    /// <summary>
    /// Opens the add menu, picks the Sofas category and the grey three-seat sofa, waits 1.5 s for
    /// it to load, then clicks Back twice. Other tests reuse these steps for other products through
    /// string Replace.
    /// </summary>
    const string Sofa = "click Add Button; wait 0.3; click Sofas; wait 0.5; click Three-seat sofa, grey; wait 1.5; click Back; click Back; wait 0.5; ";
    /// <summary>
    /// The trailing space makes a match of Box followed by "pos=" hit only the container's own
    /// line, not its children's lines, which carry "(Clone)/model...". The tests that need the
    /// child paths call Trim instead.
    /// </summary>
    const string Box = "model ImageTarget/Models/ProductObjectContainer(Clone) ";

    /// <summary>
    /// Piece 0 is whatever was printed before the first dump, so n counts dumps from 1. For
    /// example, with "x&gt; screen\nA end screen&gt; screen\nB end screen", n = 1 gives "A " and n
    /// = 2 gives "B ".
    /// </summary>
    static string Screen(string output, int n)
    {
        return output.Split("> screen\n")[n].Split("end screen")[0];
    }

    [Fact]
    public void BrowseListsCategoriesAndProductsWithThumbnails()
    {
        // The tutorial is not skipped before the menu opens, so the first dump shows the tutorial
        // product list. Skip and No then close it before the categories are browsed.
        string output = Harness.Play("wait 5; click Icon 3; click Play; wait 0.5; click OK; wait 0.3; click Add Button; wait 0.3; "
            + "click Living room; wait 0.5; screen; click Skip; wait 0.3; click No; click Back; click Sofas; wait 1; screen; "
            + "click Back; click Desks; wait 1; screen; click Back; click Lighting; wait 1; screen");
        // Indices start at 1 because Screen's piece 0 is the text before the first dump.
        string tutorial = Screen(output, 1), sofas = Screen(output, 2), desks = Screen(output, 3), lighting = Screen(output, 4);
        // The tutorial list offers only its tutorial item, labelled with an article number; the
        // real products in it are listed disabled.
        Assert.Contains("button Canvas Portrait/ProductsMenu/Content/TutorialProductItem(Clone) \"81234567\"\n", tutorial);
        Assert.Contains("button Canvas Portrait/ProductsMenu/Content/Easy chair, green \"\" disabled", tutorial);
        // Category names only the service's translations hold.
        Assert.Contains("button Canvas Portrait/CategoryMenu/Content/Sofas \"Sofas\"\n", sofas);
        // The category list stays on screen beside the products, so the Sofas dump also lists the
        // Lighting button.
        Assert.Contains("button Canvas Portrait/CategoryMenu/Content/Lighting \"Lighting\"\n", sofas);
        Assert.Contains("text Canvas Portrait/ProductsMenu/Title: Sofas (2)", sofas);
        Assert.Contains("image Canvas Portrait/ProductsMenu/Content/Three-seat sofa, grey/Thumbnail\n", sofas);
        Assert.Contains("image Canvas Portrait/ProductsMenu/Content/Two-seat sofa bed, blue/Thumbnail\n", sofas);
        // A thumbnail that fails to load leaves an Error image under the product in place of a
        // Thumbnail.
        Assert.Contains("image Canvas Portrait/ProductsMenu/Content/Desk, black/Error", desks);
        Assert.DoesNotContain("Desk, black/Thumbnail", desks);
        // 91456789 has no details: left out of the menu and of the count.
        Assert.Contains("text Canvas Portrait/ProductsMenu/Title: Lighting (1)", lighting);
        // Exactly one product button with an empty label is in the Lighting list, which matches
        // the count of 1 in the title.
        Assert.Single(Regex.Matches(lighting, "button Canvas Portrait/ProductsMenu/Content/[^\"]*\"\"\n"));
    }

    [Fact]
    public void PickingAProductPlacesItOnTheFloorAndGrowsIt()
    {
        // Ten dumps 0.1 s apart record the model growing; they are dumps 2 to 11, and the dump
        // after the last 1 s wait is dump 12.
        string grow = string.Concat(Enumerable.Repeat("wait 0.1; screen; ", 10));
        string output = Harness.Play(Gyro + "click Categories Button; click Category 0; click Add Button; wait 0.3; click Sofas; wait 0.5; "
            + "click Three-seat sofa, grey; screen; " + grow + "wait 1; screen");
        // Choosing a product logs a "piyr_chosen" event with its article number; the
        // "piyr_rendered" event follows once it is shown.
        Assert.Contains("host: logStats link piyr {\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", "
            + "\"content_event\": \"piyr_chosen\",\"product_ids\": \"10234567\"}", output);
        Assert.Contains("\"content_event\": \"piyr_rendered\",\"product_ids\": \"10234567\"}", output);
        // Dump 1 is taken right after the click, while the model is still loading; dump 12 is
        // taken after it has settled.
        string loading = Screen(output, 1), placed = Screen(output, 12);
        Assert.Contains(Box.Trim() + "/Spinner", loading);
        Assert.DoesNotContain("/model ", loading);
        // Reads the x scale of the model from every dump in the whole output. At least one reading
        // is below 1.9 while the model grows, and the last reading must be the final 2.
        float[] sizes = Regex.Matches(output, @"\(Clone\)/model pos=\S+ \S+ \S+ rot=\S+ \S+ \S+ scale=\(([\d.]+)")
            .Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
        Assert.Contains(sizes, s => s < 1.9f);
        Assert.Equal(2f, sizes.Last());
        // Without the marker the product stands at the container's origin, turned 180° in yaw, at
        // scale 2.
        Assert.Contains(Box + "pos=(0.00, 0.00, 0.00) rot=(0.00, 180.00, 0.00) scale=(2.00, 2.00, 2.00)", placed);
        Assert.DoesNotContain("/Spinner", placed);
        // The ground plane at the container's origin, colliders on the other parts.
        Assert.Contains("(Clone)/model/Ground pos=(0.00, 0.00, 0.00) rot=(0.00, 180.00, 0.00) scale=(4.40, 0.02, 1.80)\n", placed);
        Assert.Contains("(Clone)/model/Seat pos=(0.00, 0.46, 0.00) rot=(0.00, 180.00, 0.00) scale=(4.40, 0.88, 1.80) collider", placed);
        // SelectItem (the bottom menu's products) left for LiveView.
        Assert.Contains("Bottom Menu/Products/Products_title: Sofas", loading);
        Assert.DoesNotContain("Bottom Menu/Products", placed);
    }

    [Fact]
    public void PlacingWithTheMarkerScalesByLocaleAndAFailedDownloadLeavesNothing()
    {
        // The app is pointed at a local service on a free port so that the service can be killed
        // between the first placement and the copy's download.
        int port = Harness.FreePort();
        Process service = Harness.StartService(port);
        Process p = Harness.Launch(Harness.NewDataPath(), "HOST_SERVICE_DOMAIN=http://127.0.0.1:" + port);
        // The launched process reads one command per line, so every "; " in the script becomes a
        // newline.
        p.StandardInput.WriteLine(("wait 5; click Icon 3; click Play; wait 0.5; click Skip; wait 0.3; click OK; wait 0.3; click Yes; wait 0.3; "
            + Sofa + "screen; wait 2; click Copy Button; screen; wait 1.5; screen; quit").Replace("; ", "\n"));
        string marker = "", line;
        while ((line = p.StandardOutput.ReadLine()) != null && line != "end screen") marker += line + "\n";
        service.Kill();
        // In this remaining output, dump 1 is taken right after the Copy click and dump 2 is taken
        // 1.5 s later.
        string failed = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        // 1 / CreateLocaleToSize() for en_GB (0.224).
        Assert.Contains(Box + "pos=(0.00, 0.00, 0.00) rot=(0.00, 180.00, 0.00) scale=(4.46, 4.46, 4.46)", marker);
        // Right after Copy there are two containers: the original and the copy that is still
        // downloading. Once the download fails, only the original is left and no spinner remains.
        Assert.Equal(2, Regex.Matches(Screen(failed, 1), "ProductObjectContainer\\(Clone\\) ").Count);
        Assert.Single(Regex.Matches(Screen(failed, 2), "ProductObjectContainer\\(Clone\\) "));
        Assert.DoesNotContain("Spinner", Screen(failed, 2));
    }

    [Fact]
    public void TouchesDragTurnAndPinchThePlacedProductAndReposeBringsItBack()
    {
        // Finger 0 drags from y 300 to 600, then lifts. Two fingers then go down at x 340 and 740,
        // and finger 1 moves to (540, 400), then out to (1040, 200). The fingers lift and the
        // product is reposed.
        string output = Harness.Play(Gyro + Sofa + "touch 0 540 300; wait 0.2; screen; touch 0 540 600; wait 0.2; screen; release 0; wait 0.2; "
            + "touch 0 340 200; touch 1 740 200; wait 0.2; touch 1 540 400; wait 0.2; screen; touch 1 1040 200; wait 0.2; screen; "
            + "release 1; release 0; wait 0.2; click Repose Button; wait 0.2; screen");
        // One finger on the screen drags the product along the floor: it moves away from the
        // camera in z.
        Assert.Contains(Box + "pos=(0.00, 0.00, 377.90) rot=(0.00, 180.00, 0.00) scale=(2.00, 2.00, 2.00)", Screen(output, 1));
        // No farther than the controller's maximum distance (500) from the camera.
        Assert.Contains(Box + "pos=(0.00, 0.00, 500.00) rot=(0.00, 180.00, 0.00)", Screen(output, 2));
        // The line between the fingers turns by 45°, from (400, 0) to (200, 200), and the yaw goes
        // from 180 to 135. Moving the fingers closer shrinks the product below 2.
        Assert.Matches("ProductObjectContainer\\(Clone\\) pos=\\S+ \\S+ \\S+ rot=\\(0.00, 135.00, 0.00\\) scale=\\(1.89, 1.89, 1.89\\)", Screen(output, 3));
        // Scale held at the serialized maximum (2).
        Assert.Matches("ProductObjectContainer\\(Clone\\) pos=\\S+ \\S+ \\S+ rot=\\(0.00, 180.00, 0.00\\) scale=\\(2.00, 2.00, 2.00\\)", Screen(output, 4));
        // Repose puts the product back at the origin with its first yaw and scale.
        Assert.Contains(Box + "pos=(0.00, 0.00, 0.00) rot=(0.00, 180.00, 0.00) scale=(2.00, 2.00, 2.00)", Screen(output, 5));
    }

    [Fact]
    public void AFingerOnAPlacedProductMakesItTheOneMoved()
    {
        // The first drag moves the sofa to z 377.90. A coffee table from Tables is then placed at
        // the origin, and a second touch at the same point goes down on the sofa.
        string output = Harness.Play(Gyro + Sofa + "touch 0 540 300; wait 0.2; release 0; wait 0.2; "
            + Sofa.Replace("Sofas", "Tables").Replace("Three-seat sofa, grey", "Coffee table, oak")
            + "touch 0 540 300; wait 0.2; touch 0 540 200; wait 0.2; release 0; wait 0.2; screen");
        // The sofa, dragged on from where the finger went down on it; the table stays where it was placed.
        Assert.Contains(Box + "pos=(0.00, 0.00, 328.18) rot=(0.00, 180.00, 0.00) scale=(2.00, 2.00, 2.00)", Screen(output, 1));
        Assert.Contains(Box + "pos=(0.00, 0.00, 0.00) rot=(0.00, 180.00, 0.00) scale=(2.00, 2.00, 2.00)", Screen(output, 1));
    }

    [Fact]
    public void CopySwapAndDeleteActOnTheActiveProduct()
    {
        // The sofa is first dragged so that the copy and the swap can be told apart from the
        // origin.
        string output = Harness.Play(Gyro + Sofa + "touch 0 540 300; wait 0.2; release 0; click Copy Button; wait 1.5; screen; "
            + "click Info List Button; wait 0.3; screen; click Back; click Swap_button; wait 0.5; screen; click Two-seat sofa bed, blue; wait 1.5; "
            + "click Info List Button; wait 0.3; screen; click Back; click Delete Button; click Delete Button; click Info List Button; wait 0.3; screen");
        string copied = Screen(output, 1), swapped = Screen(output, 4), deleted = Screen(output, 5);
        // The copy is placed 1 to the left of the original, at the same depth, yaw and scale.
        Assert.Contains(Box + "pos=(0.00, 0.00, 377.90) rot=(0.00, 180.00, 0.00) scale=(2.00, 2.00, 2.00)", copied);
        Assert.Contains(Box + "pos=(-1.00, 0.00, 377.90) rot=(0.00, 180.00, 0.00) scale=(2.00, 2.00, 2.00)", copied);
        // The room list shows two of the same product in one entry, marked "(x2)".
        Assert.Contains("Label: <b>Three-seat sofa, grey</b> (x2)\\n", Screen(output, 2));
        // Swap opens the product list of the active product's category, and the swap button's
        // image takes this tint.
        Assert.Contains("image Canvas Portrait/Tool Bar/Swap_button color=RGBA(0.702, 0.702, 0.702, 1.000)", Screen(output, 3));
        Assert.Contains("text Canvas Portrait/ProductsMenu/Title: Sofas (2)", Screen(output, 3));
        // The copy (the active one) swapped for the other sofa at its pose.
        Assert.Equal(2, Regex.Matches(swapped, "ProductObjectContainer\\(Clone\\) ").Count);
        Assert.Contains(Box + "pos=(-1.00, 0.00, 377.90) rot=(0.00, 180.00, 0.00) scale=(2.00, 2.00, 2.00)", swapped);
        Assert.Contains("Label: <b>Three-seat sofa, grey</b>\\n", swapped);
        Assert.Contains("Label: <b>Two-seat sofa bed, blue</b>\\n", swapped);
        // Delete removes the active one and clears it: the second delete finds none.
        Assert.Single(Regex.Matches(deleted, "ProductObjectContainer\\(Clone\\) "));
        Assert.Contains(Box + "pos=(0.00, 0.00, 377.90)", deleted);
        Assert.Contains("Label: <b>Three-seat sofa, grey</b>\\n", deleted);
        Assert.DoesNotContain("Two-seat", deleted);
    }

    [Fact]
    public void ProductInformationShowsInThePanelTheRoomListTheShopAndTheHostOverlay()
    {
        // The first Info Button click opens the popup and the second one closes it. Buy online
        // opens the shop page and shows the host overlay.
        string output = Harness.Play(Gyro + "click Info List Button; wait 0.3; screen; click Back; " + Sofa
            + "click Info Button; wait 0.3; screen; click Info Button; wait 0.3; screen; click Info List Button; wait 0.3; screen; "
            + "click Buy online; click Back; click Item Button; wait 0.3; screen");
        Assert.Contains("text Canvas Portrait/InfoMenu/Content/info_no_products: No products placed yet", Screen(output, 1));
        string open = Screen(output, 2);
        Assert.Contains("text Canvas Portrait/Item Info/Popup/Name: Three-seat sofa, grey", open);
        Assert.Contains("text Canvas Portrait/Item Info/Popup/Facts: Seat cushions with pocket springs.", open);
        Assert.Contains("text Canvas Portrait/Item Info/Popup/Article: Article number 10234567", open);
        Assert.Contains("text Canvas Portrait/Item Info/Popup/Price: 499.00", open);
        // Opening the popup logs a "product_view" event with the article number.
        Assert.Contains("\"product_ids\": \"10234567\", \"content_event\": \"product_view\"}", output);
        Assert.DoesNotContain("Item Info/Popup", Screen(output, 3));
        Assert.Contains("text Canvas Portrait/InfoMenu/Content/InfoItem(Clone)/Label: <b>Three-seat sofa, grey</b>\\n", Screen(output, 4));
        Assert.Contains("activity: open url https://www.example.com/p/10234567", output);
        Assert.Contains("host: showProductOverlay 10234567", output);
        Assert.Contains("text Canvas Portrait/Bottom Menu/Product Info/Title: Three-seat sofa, grey", Screen(output, 5));
    }
}
