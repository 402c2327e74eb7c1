/*
 * Tests PIYR rooms and favourites by driving the start. The SavedRooms fixture runs one long
 * session once per class and keeps its output and data path. Tests either read that output
 * directly or start a fresh run on a copy of its files, which leaves the saved rooms unchanged.
 * Screens are cut out of the output between each echoed "> screen" and its "end screen", and saved
 * rooms are read from TEST1.xml.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

// PIYR rooms (snapshot, save, gallery, delete, load, share) and favourites, driven through the start.
public class RoomTests : IClassFixture<RoomTests.SavedRooms>
{
    // Past the tour and the tutorial into marker mode, then the start screen's pages to the end (the bottom bar shows).
    const string Live = "wait 5; click Icon 3; click Play; wait 0.3; click Skip; wait 0.3; click OK; click Yes; marker found; "
        + "click Arrow Right; wait 0.3; click Arrow Right; wait 0.3; ";
    /// <summary>
    /// After a restart: answer Yes, then open the gallery.
    /// </summary>
    const string Restart = "wait 5; click Yes; click Gallery Button; wait 0.5; ";
    /// <summary>
    /// The second finger swings from (600, 900) to (400, 1100), so the line between the fingers
    /// turns from (200, 0) to (0, 200), which is 90°.
    /// </summary>
    const string Turn = "touch 0 400 900; touch 1 600 900; wait 0.2; touch 1 400 1100; wait 0.2; release 0; release 1; wait 0.2; ";
    // A placed product's line up to its rotation.
    const string Pose = @"model ImageTarget/Models/ProductObjectContainer\(Clone\) pos=\(.*?\) rot=";
    const string Intent = "act=android.intent.action.SEND typ=image/png android.intent.extra.STREAM=file://";

    /// <summary>
    /// Opens the add menu, the Sofas category and the named product, then waits 2 s for it to be
    /// placed.
    /// </summary>
    static string Place(string name) { return "click Add Button; click Sofas; wait 0.5; click " + name + "; wait 2; "; }

    // One run: a sofa placed and turned to 90°, photographed, shared and saved as room 0; turned to 0° and saved as room 1.
    public class SavedRooms
    {
        /// <summary>
        /// Kept so that each test can read or copy the saved rooms.
        /// </summary>
        public readonly DirectoryInfo Data = Harness.NewDataPath();
        public readonly string Output;

        public SavedRooms()
        {
            Output = Harness.Play(Data, Live + Place("Three-seat sofa, grey") + Turn + "click Photo Button; wait 0.3; screen; click Share; "
                + "click Save; wait 0.3; " + Turn + "click Photo Button; click Save; wait 0.3; click Gallery Button; wait 0.5; screen");
        }
    }

    readonly SavedRooms _saved;

    /// <summary>
    /// xUnit builds SavedRooms once for the class and passes the same instance to each test.
    /// </summary>
    public RoomTests(SavedRooms saved) { _saved = saved; }

    // The saved rooms' data for a restart.
    DirectoryInfo Copy()
    {
        DirectoryInfo d = Harness.NewDataPath();
        // Only top-level files are copied, into a new path, so a test can change its copy without
        // touching the fixture's data.
        foreach (FileInfo f in _saved.Data.GetFiles()) f.CopyTo(Path.Combine(d.FullName, f.Name));
        return d;
    }

    static string[] Screens(string o)
    {
        // Singleline lets . span lines, and the lazy match stops at the first end screen, so each
        // screen becomes its own group.
        return Regex.Matches(o, @"> screen\s(.*?)end screen", RegexOptions.Singleline).Select(m => m.Groups[1].Value).ToArray();
    }

    /// <summary>
    /// The part is escaped so that parentheses, as in GalleryRoom(Clone), match literally.
    /// </summary>
    static int Count(string s, string part) { return Regex.Matches(s, Regex.Escape(part)).Count; }

    static XElement[] Rooms(DirectoryInfo d) { return XDocument.Load(Path.Combine(d.FullName, "TEST1.xml")).Descendants("Room").ToArray(); }

    static string At(DirectoryInfo d, string name) { return Path.Combine(d.FullName, name); }

    [Fact]
    public void SnapshotShowsThePhotoAndSaveStoresTheRoomAndStartsTheNext()
    {
        string[] s = Screens(_saved.Output);
        // 1080/1920 is 0.5625, printed as 0.56.
        Assert.Contains("image Canvas Portrait/Photobox/Frame/Photo 1080x1920 aspect=0.56", s[0]);
        Assert.Equal(2, Count(_saved.Output, "\"content_event\": \"picture_download\""));
        // The gallery thumbnails are 270x480, a quarter of the photo on each side.
        Assert.Equal(2, Count(s[1], "GalleryRoom(Clone)/Thumbnail 270x480"));
        Assert.Matches(Pose + @"\(0\.00, 0\.00, 0\.00\)", s[1]);
        foreach (string f in new[] { "room0.png", "room0_thumbnail.png", "room1.png", "room1_thumbnail.png" })
            Assert.True(File.Exists(At(_saved.Data, f)), f);

        XElement[] rooms = Rooms(_saved.Data);
        Assert.Equal(new[] { "0", "1" }, rooms.Select(r => (string)r.Element("_id")));
        Assert.Equal("10234567", (string)rooms[1].Descendants("_productID").Single());
        // Rot is stored as a quaternion: 90° about y gives y = sin 45° ≈ 0.707.
        Assert.Equal(0.707, (double)rooms[0].Descendants("Rot").Single().Element("y"), 2);
        // The product carried into room 1 keeps its own pose there.
        Assert.Equal(0, (double)rooms[1].Descendants("Rot").Single().Element("y"), 2);
        Assert.Equal(150, (double)rooms[1].Element("CameraPos").Element("y"));
        // A MarkerRot w of 1 is the identity rotation; the camera was at height 150.
        Assert.Equal(1, (double)rooms[1].Element("MarkerRot").Element("w"));
    }

    [Fact]
    public void GalleryAfterARestartListsTheRoomsAndPreviewsOneFullSize()
    {
        string o = Harness.Play(Copy(), Restart + "screen; click GalleryRoom(Clone); wait 0.3; screen; click Close; wait 0.3; screen; "
            + "send NativeShare SharePreview");
        string[] s = Screens(o);
        Assert.Equal(2, Count(s[0], "GalleryRoom(Clone)/Thumbnail 270x480"));
        Assert.Contains("image Canvas Portrait/GalleryMenu/GalleryImageOptions/Container/Photo Box/Photo 1080x1920 aspect=0.56", s[1]);
        Assert.DoesNotContain("GalleryImageOptions", s[2]);
        // Closed, no room is previewed to share.
        Assert.Contains("NullReferenceException", o.Substring(o.IndexOf("> send")));
        Assert.DoesNotContain("startActivity", o);
    }

    [Fact]
    public void DeletingARoomAsksFirstThenRemovesItsTileAndEntry()
    {
        DirectoryInfo d = Copy();
        // The first Delete is answered No and the second Yes; the last room is then deleted from
        // its preview with Delete Room.
        string o = Harness.Play(d, Restart + "click Delete; wait 0.3; click No; wait 0.3; screen; click Delete; click Yes; wait 0.3; screen; "
            + "click GalleryRoom(Clone); wait 0.3; click Delete Room; click Yes; wait 0.5; screen");
        string[] s = Screens(o);
        Assert.Equal(2, Count(s[0], "GalleryRoom(Clone)/Delete"));
        Assert.Equal(1, Count(s[1], "GalleryRoom(Clone)/Delete"));
        Assert.DoesNotContain("GalleryRoom", s[2]);
        // The options' delete animation has closed them.
        Assert.DoesNotContain("GalleryImageOptions", s[2]);
        // The deletions are written back, so TEST1.xml has no Room left.
        Assert.Empty(Rooms(d));
    }

    [Fact]
    public void LoadingARoomBringsBackItsProductsPosesAndPhoto()
    {
        string o = Harness.Play(Copy(), "wait 5; click Yes; " + Place("Two-seat sofa bed, blue") + "screen; click Gallery Button; wait 0.5; "
            + "click GalleryRoom(Clone); wait 0.3; click Load; wait 2; screen; send NativeShare Share");
        string[] s = Screens(o);
        // Before loading, the camera is at 100 and the newly placed sofa bed is in the scene.
        Assert.Contains("camera ARCamera/Camera pos=(0.00, 100.00, 0.00)", s[0]);
        string load = o.Substring(o.IndexOf("> click Load"));
        Assert.Contains("\"content_event\": \"piyr_load_room\"", load);
        Assert.Contains("\"piyr_rendered\",\"product_ids\": \"10234567\"", load);
        // Loading replaces the placed sofa bed: one product remains, at 90° and scale 4.46, with
        // the camera back at 150.
        Assert.Equal(1, Count(s[1], "ProductObjectContainer(Clone) pos"));
        Assert.Matches(Pose + @"\(0\.00, 90\.00, 0\.00\) scale=\(4\.46, 4\.46, 4\.46\)", s[1]);
        Assert.Contains("camera ARCamera/Camera pos=(0.00, 150.00, 0.00)", s[1]);
        // The loaded room shares the photo path it was saved with, which lies in the fixture's
        // data rather than this copy.
        Assert.Contains(Intent + At(_saved.Data, "room0.png"), load);
    }

    [Fact]
    public void SharingSendsTheCurrentOrPreviewedRoomsPhotoToTheChooser()
    {
        // The output up to the first Save, where room 0's photo was shared.
        string current = _saved.Output.Substring(0, _saved.Output.IndexOf("> click Save"));
        Assert.Contains("\"popup_name\": \"share_dialog_share_to\"", current);
        Assert.Contains(Intent + At(_saved.Data, "room0.png"), current);

        string preview = Harness.Play(Copy(), Restart + "click GalleryRoom(Clone); wait 0.3; click Share");
        Assert.Contains("\"popup_name\": \"share_dialog_share_to\"", preview);
        Assert.Contains(Intent + At(_saved.Data, "room0.png"), preview);
    }

    [Fact]
    public void FavouritesAddedInTheTrayAreListedStoredFollowedAndPlacedWhenTapped()
    {
        DirectoryInfo d = Harness.NewDataPath();
        // The tray shows the placed product; its favourite button adds it when off, asks to remove it when on.
        const string Tray = "send FSM SwitchState ItemInfo; wait 0.2; click Favourite Button; wait 0.2; ";
        // The sofa bed 11345678 is favourited, then the sofa 10234567. Once both are listed, the
        // tray asks to remove 10234567, Yes removes it, and tapping the remaining favourite places
        // 11345678.
        string o = Harness.Play(d, Live + Place("Two-seat sofa bed, blue") + Tray + "click Favourites Button; wait 0.3; "
            + Place("Three-seat sofa, grey") + Tray + "click Favourites Button; wait 0.5; screen; "
            + Tray + "click Yes; wait 0.2; click Favourite(Clone); wait 2; " + Tray + "screen");
        string[] s = Screens(o);
        Assert.Contains("text Canvas Portrait/FavouritesMenu/Title: Favourites (2)", s[0]);
        Assert.Equal(2, Count(s[0], "image Canvas Portrait/FavouritesMenu/Content/Favourite(Clone)/Thumbnail"));
        string tap = o.Substring(o.IndexOf("> click Favourite(Clone)"));
        // The tap's stats payload is JSON, its content events a list.
        var stat = System.Text.Json.JsonDocument.Parse(Regex.Match(tap, "host: logStats link piyr (.*)").Groups[1].Value).RootElement;
        Assert.Equal("11345678", stat.GetProperty("product_ids").GetString());
        Assert.Equal("[\"piyr_favorite_selected\",\"piyr_chosen\"]", stat.GetProperty("content_event").GetRawText());
        Assert.Contains("\"piyr_rendered\",\"product_ids\": \"11345678\"", tap);
        // The last tray shows the placed 11345678, a favourite, so its button asks to remove it.
        Assert.Contains("Message: Remove this product from your favourites?", s[1]);
        Assert.Contains("Title: Favourites (1)", s[1]);
        string prefs = File.ReadAllText(At(d, "PlayerPrefs.json"));
        Assert.Contains("11345678", prefs);
        Assert.DoesNotContain("10234567", prefs);
    }

    [Fact]
    public void StoredFavouritesSkipIdsWithoutProductsAndUnfavouritingAsksFirst()
    {
        DirectoryInfo d = Harness.NewDataPath();
        // Stored favourites are one string separated by ';', and only one of the three ids is
        // listed.
        File.WriteAllText(At(d, "PlayerPrefs.json"), "{\"favorites\":\"s91456789;99999999;11345678\"}");
        string o = Harness.Play(d, "wait 5; click Favourites Button; wait 0.5; screen; click Remove; wait 0.3; screen; click No; wait 0.3; screen; "
            + "click Remove; click Yes; wait 0.3; screen");
        string[] s = Screens(o);
        Assert.Contains("Title: Favourites (1)", s[0]);
        Assert.Equal(1, Count(s[0], "image Canvas Portrait/FavouritesMenu/Content/Favourite(Clone)/Thumbnail"));
        Assert.Contains("Message: Remove this product from your favourites?", s[1]);
        Assert.Contains("Title: Favourites (1)", s[2]);
        Assert.Contains("Title: Favourites (0)", s[3]);
        Assert.DoesNotContain("Favourite(Clone)", s[3]);
        Assert.DoesNotContain("11345678", File.ReadAllText(At(d, "PlayerPrefs.json")));
    }

    [Fact]
    public void AProductWhoseBundleFailsIsNotSavedWithTheRoom()
    {
        // A separate service on its own free port, so stopping it leaves the shared service
        // running for the other tests.
        int port = Harness.FreePort();
        Process service = Harness.StartService(port);
        DirectoryInfo d = Harness.NewDataPath();
        Process p = Harness.Launch(d, "HOST_SERVICE_DOMAIN=http://127.0.0.1:" + port);
        p.StandardInput.WriteLine((Live + "screen").Replace("; ", "\n"));
        string line;
        // Reads up to the end of the first screen, so the start has used the service before the
        // service is stopped.
        while ((line = p.StandardOutput.ReadLine()) != null && line != "end screen") { }
        service.Kill();
        // With the service gone, the chosen product's bundle fails; quit is sent here because Play
        // is not used.
        p.StandardInput.WriteLine((Place("Three-seat sofa, grey") + "screen; click Photo Button; click Save; wait 0.3; quit").Replace("; ", "\n"));
        string o = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.Contains("piyr_chosen", o);
        Assert.DoesNotContain("ProductObjectContainer", o);
        // The room is still saved, but with no product in it.
        Assert.Empty(Rooms(d).Single().Descendants("ProductObject"));
    }
}
