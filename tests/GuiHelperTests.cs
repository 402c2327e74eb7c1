using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using static UnityEngine.StandIn.Player;
using UnityEngine.UI;
using Xunit;

// The GUI helpers: through the PIYR scene where it holds them, else in-process on the few objects each needs.
public class GuiHelperTests
{
    /// <summary>
    /// ToLastPage clicks the right arrow twice, 0.3 s apart. Answered gets through the splash, the
    /// tour, the tutorial and the printed-catalogue question.
    /// </summary>
    const string Top = "Canvas Portrait/Top Menu/", B = "button " + Top, ToLastPage = "click \"Arrow Right\"; wait 0.3; click \"Arrow Right\"; wait 0.3; ",
        // The pages lie behind the splash, the tour, the tutorial and the printed-catalogue question until they are done.
        Answered = "wait 5; click \"Icon 3\"; click Play; wait 0.5; click Skip; click OK; click Yes; wait 0.3; ";

    [Fact]
    public void BuildLabelShowsTheLocalVersionOnlyInDebugBuilds()
    {
        // Two runs are compared: one with DEVICE_DEBUG_BUILD set to true and one without it.
        string debug = Harness.Play("screen", "DEVICE_DEBUG_BUILD=true"), release = Harness.Play("screen");
        // In a debug build the version label is followed directly by the Debug button. In a
        // release build the label is empty and there is no Debug button.
        Assert.Contains("Top Bar/Version: 1.0.00596\nbutton Canvas Portrait/Top Bar/Debug", debug);
        Assert.Contains("Top Bar/Version: \n", release);
        Assert.DoesNotContain("Top Bar/Debug", release);
    }

    [Fact]
    public void FirstLaunchPagesSnapByTheArrowsAndTheMenusSlideAway()
    {
        // With API level 18 the "No" answer is disabled. "send" calls MoveOverSeconds on Top Menu
        // directly, which moves the menu back after the answer slid it away.
        string[] s = Harness.Play("wait 0.3; screen; " + Answered + ToLastPage + "screen; click \"Arrow Left\"; wait 0.7; screen;"
            + " click UseCatalogueYes; wait 0.7; screen; click UseCatalogueButton; click No; send \"Top Menu\" MoveOverSeconds; wait 0.7; screen;"
            + " click Hamburger; wait 0.3; screen", "DEVICE_API_LEVEL=18").Split("end screen");
        // InitializeGUI: top menu shown, bottom bar hidden, "No" disabled below API 19.
        Assert.DoesNotContain("button Canvas Portrait/Bottom Bar", s[0]);
        Assert.Contains(B + "Center Buttons/UseCatalogueNo \"No, place without it\" disabled", s[0]);
        // The last page hides the right arrow and ends the first launch.
        Assert.Contains(B + "Arrow Left", s[1]);
        Assert.DoesNotContain(B + "Arrow Right", s[1]);
        Assert.Contains("button Canvas Portrait/Bottom Bar/Categories Button", s[1]);
        Assert.Contains(B + "Arrow Right", s[2]);
        Assert.Contains("text " + Top + "ScrollView/Content/Page 1/Instructions_text: Put the catalogue", s[2]);
        // The answer slides the top menu up, the next move back: without the marker's pages after "No".
        Assert.DoesNotContain("text " + Top, s[3]);
        Assert.Contains("text " + Top + "UseCatalogue_title", s[4]);
        Assert.DoesNotContain("Page 1/Instructions_text", s[4]);
        // s[5] is taken after the hamburger button opens the FAQ.
        Assert.Contains("FAQ_text: <b>How do I place a product?</b>\\nChoose a category", s[5]);
    }

    [Fact]
    public void FirstLaunchPagesMoveOnAQuickFlickAndSnapBackAfterASlowDrag()
    {
        // The first gesture is a slow drag: 100 px over 0.5 s, then release. The second is a 300
        // px flick within a single frame.
        string[] s = Harness.Play(Answered + "touch 0 700 1000; wait 0.5; touch 0 600 1000; wait 0.5; release 0; wait 0.7; screen;"
            + " touch 0 800 1000; touch 0 500 1000; release 0; wait 0.7; screen").Split("end screen");
        // After the slow drag the pages snap back to the first one, where the left arrow is
        // hidden.
        Assert.DoesNotContain(B + "Arrow Left", s[0]);
        // After the flick a middle page is shown, so both arrows are there.
        Assert.Contains(B + "Arrow Left", s[1]);
        Assert.Contains(B + "Arrow Right", s[1]);
    }

    [Fact]
    public void ArabicTextsReadRightToLeftAndNoWithoutAGyroscopeIsDisabled()
    {
        // The run uses the ar_AE locale and no gyroscope. s[1] is taken after the hamburger button
        // and s[2] after RecalculateRightToLeftTexts is sent once more.
        string[] s = Harness.Play("wait 0.3; screen; " + Answered + ToLastPage + "click Hamburger; wait 0.3; screen;"
            + " send GUIController RecalculateRightToLeftTexts; screen", "HOST_LOCALE=ar_AE", "DEVICE_GYRO=false").Split("end screen");
        Assert.Contains("text " + Top + "UseCatalogue_title: ؟كدي لوانتم يف عوبطملا جولاتكلا له", s[0]);
        Assert.Contains(B + "Center Buttons/UseCatalogueNo \"هنودب جتنملا عض ،ال\" disabled", s[0]);
        // The same text is found in s[1] and in s[2], so recalculating texts that are already
        // reversed does not turn them back.
        string faq = "FAQ_text: ؟اجتنم عضأ فيك\\n.اجتنم مث ةئف رتخا\\n";
        Assert.Contains(faq, s[1]);
        Assert.Contains(faq, s[2]);
        // Texts that share a name, each reversed.
        Assert.Contains("Bottom Bar/Item Button \"تامولعم\"\n", s[1]);
        Assert.Contains("Tool Bar/Info Button \"تامولعم\"\n", s[1]);
    }

    [Fact]
    public void NoInternetPopupShowsAndFadesAway()
    {
        // The network is switched off partway through the run, just before a product is picked.
        string[] s = Harness.Play("wait 5; " + ToLastPage + "click \"Categories Button\"; click \"Category 0\";"
            + " set DEVICE_NETWORK=false; click 10234567; wait 0.3; screen; wait 3; screen").Split("end screen");
        string popup = "text Canvas Portrait/Internet Popup/popup_No_Internet: No internet connection";
        Assert.Contains(popup, s[0]);
        // Three seconds later the popup has gone from the screen.
        Assert.DoesNotContain(popup, s[1]);
    }

    // In-process: helpers no scene holds, or whose results `screen` cannot show (sprites, spacing, colours).
    [Fact]
    public void ButtonHelpersPinSwapAndFollowTheirToggle()
    {
        Clean();
        GameObject bar = Go(), go = Go(), images = Go();
        RectTransform[] buttons = new RectTransform[5];
        // Five buttons are made under the bar, all at x 0 and y 80, for ButtonBarBehaviour to
        // spread out.
        for (int i = 0; i < 5; i++) (buttons[i] = Rt(Go(bar.transform))).position = new Vector3(0, 80, 0);
        Add<ButtonBarBehaviour>(bar, "_buttons", buttons);
        Sprite on = new Sprite(), off = new Sprite();
        var button = Add<Button>(go, "targetGraphic", go.AddComponent<Image>());
        var swap = Add<ButtonSwapBehaviour>(go, "_activeSprite", on, "_inactiveSprite", off);
        Image first = Go(images.transform).AddComponent<Image>(), second = Go(images.transform).AddComponent<Image>();
        Add<Button>(images, "targetGraphic", first);
        var imageSwap = Add<ImageSwap>(images);
        var toggle = Add<Toggle>(images);
        int ons = 0, changes = 0;
        // OnToggleOn counts calls through a bool listener and OnToggleOn2 through a parameterless
        // one; the assert at the end tells them apart.
        Add<OnToggleOn>(images).onValueChanged.AddListener(b => ons++);
        Add<OnToggleOn2>(images).onValueChanged.AddListener(() => changes++);
        Start(bar, go, images);

        // The buttons are spread evenly from 54 to 1026, 243 apart, with the middle one at 540.
        Assert.Equal(new[] { 54f, 297f, 540f, 783f, 1026f }, System.Array.ConvertAll(buttons, b => Mathf.Round(b.position.x)));
        // The swap starts on the inactive sprite; after a toggle it shows the active sprite, and
        // the inactive one becomes the pressed sprite.
        Assert.Same(off, button.image.sprite);
        swap.ToggleButton();
        Assert.Same(on, button.image.sprite);
        Assert.Same(off, button.spriteState.pressedSprite);
        // A button that is not interactable keeps its sprite when toggled.
        button.interactable = false;
        swap.ToggleButton();
        Assert.Same(on, button.image.sprite);

        // Swap hides the first image, shows the second, and makes the second image the button's
        // target graphic.
        imageSwap.Swap();
        Assert.True(!first.gameObject.activeSelf && second.gameObject.activeSelf);
        Assert.Same(second, images.GetComponent<Button>().targetGraphic);

        toggle.isOn = true;
        Frame(0);
        toggle.isOn = false;
        Frame(0);
        // Turning the toggle on and then off gives one call to the first counter and two calls to
        // the second.
        Assert.Equal(new[] { 1, 2 }, new[] { ons, changes });
    }

    [Fact]
    public void MoversGoOverSecondsOrAtTheirSpeedAndBackOnTheNextCall()
    {
        Clean();
        GameObject go = Go(), panel = Go();
        var group = go.AddComponent<HorizontalLayoutGroup>();
        group.spacing = 10;
        // The layout spacing moves from 10 to 200 over 0.5 s.
        var mover = Add<LayoutGroupMover>(go, "end", 200f, "seconds", 0.5f);
        var panelMover = Add<Mover>(panel, "end", new Vector2(0, 300), "speed", 100f);
        Start(go, panel);
        mover.MoveOverSeconds();
        // Run(0.7f) gives seven frames, which is longer than the 0.5 s the move takes.
        Run(0.7f);
        Assert.Equal(200f, group.spacing);
        // A second call moves the spacing back to its starting value of 10.
        mover.MoveOverSeconds();
        Run(0.7f);
        Assert.Equal(10f, group.spacing);

        // At 100 a second, 0.1 s a step (one at the call, then one a frame): a second on the way, then at the end, then back.
        panelMover.MoveOverSpeed();
        Run(0.9f);
        // The last argument is the number of decimal digits compared, so 0 means the value must
        // round to 100.
        Assert.Equal(100f, Rt(panel).anchoredPosition.y, 0);
        // The remaining 200 takes 2 s at 100 a second, so after 2.5 s the panel is at 300 and has
        // stopped there.
        Run(2.5f);
        Assert.Equal(300f, Rt(panel).anchoredPosition.y);
        panelMover.MoveOverSpeed();
        // The next call moves the panel back to 0 at the same speed.
        Run(3f);
        Assert.Equal(0f, Rt(panel).anchoredPosition.y);
    }

    [Fact]
    public void ScrollbarArrowsScrollWhileHeldAndFadeOverTheEdges()
    {
        Clean();
        GameObject go = Go();
        var content = Rt(Go(go.transform));
        content.sizeDelta = new Vector2(500, 100);
        for (int i = 0; i < 4; i++) Go(content);
        // Content is 500 wide and holds four children for the scroll rect to scroll.
        var scroll = Add<ScrollRect>(go, "content", content);
        Image[] a = { Ui<Image>(), Ui<Image>(), Ui<Image>(), Ui<Image>() };
        var bar = Add<ScrollbarBehaviour>(go, "_scrollRect", scroll, "_scrollMultiplier", 1f, "_scrollArrowLeft", a[0],
            "_scrollFadeLeft", a[1], "_scrollArrowRight", a[2], "_scrollFadeRight", a[3]);
        // Scrolling reaches OnScrolled only through this listener, which the test adds by hand.
        scroll.onValueChanged.AddListener(v => bar.OnScrolled());
        Start(go);

        scroll.horizontalNormalizedPosition = 0.5f;
        // Holding the left arrow for four 0.1 s frames moves the position from 0.5 to 0.1, a step
        // of 0.1 per frame at multiplier 1.
        bar.OnArrowLeftPress();
        Run(0.4f);
        Assert.Equal(0.1f, scroll.horizontalNormalizedPosition, 3);
        Assert.Equal(0.4f, a[1].color.a, 3);
        // Three more frames reach the left edge: the position stops at 0 and the left arrow is
        // hidden.
        Run(0.3f);
        Assert.False(a[0].gameObject.activeSelf);
        Assert.Equal(0f, scroll.horizontalNormalizedPosition, 3);
        bar.OnArrowRightPress();
        // After 0.8 s of holding the right arrow, the right fade's alpha is checked at 0.8.
        Run(0.8f);
        Assert.Equal(0.8f, a[2].color.a, 3);
    }

    [Fact]
    public void SizeHelpersFitLabelsCanvasesAndTheViewToTheCamera()
    {
        Clean();
        var cam = MainCamera();
        cam.transform.position = new Vector3(0, 1, -3);
        GameObject go = Go(), height = Go(), canvas = Go(cam.transform);
        RectTransform[] r = new RectTransform[6];
        for (int i = 0; i < 6; i++) r[i] = Rt(Go(go.transform));
        Text[] labels = { Ui<Text>(), Ui<Text>(), Ui<Text>() };
        var sizes = Add<SizesBehaviour>(go, "_widthCanvas", r[0], "_depthCanvas", r[1], "_heightCanvas", r[2], "_widthContainer", r[3],
            "_depthContainer", r[4], "_heightContainer", r[5], "_widthLabel", labels[0], "_depthLabel", labels[1], "_heightLabel", labels[2]);
        Add<SizesLineBehaviour>(height, "_height", true);
        Add<SizeFix>(canvas, "cam", cam, "dist", 500f);
        Start(go, height, canvas);
        // The size (2, 1, 0.5) is passed with its strings in x, y, z order: width, height, depth.
        sizes.SetSizes(new Vector3(2, 1, 0.5f), new[] { "200 cm", "100 cm", "50 cm" }, new string[3]);
        Frame(0);

        // The labels are ordered width, depth, height, so the height string "100 cm" ends up in
        // the third label.
        Assert.Equal(new[] { "200 cm", "50 cm", "100 cm" }, System.Array.ConvertAll(labels, l => l.text));
        // A 2 by 1 size gives a 2000 by 1000 width canvas.
        Assert.Equal(new Vector2(2000, 1000), r[0].sizeDelta);
        Assert.Equal(new Vector3(0, 0, -314), r[3].localPosition);
        Assert.Equal(new Vector3(342, 180, 180), Angles(height));
        // SizeFix scales the camera's child canvas for a distance of 500.
        Assert.Equal(new Vector3(325, 577, 1), Round(canvas.transform.localScale));

        // In front and a little to the left, the yaw toward the camera reads just below 360: the height line faces front.
        cam.transform.position = new Vector3(-1, 1, 3);
        Frame(0);
        // The value is rounded modulo 360, so 359.6 reads as 0 here.
        Assert.Equal(0f, Angles(height).y);
    }

    [Fact]
    public void CameraImagesCoverTheirCanvas()
    {
        Clean();
        var video = new Texture2D(1280, 720);
        // The camera child's material carries a 1280x720 video texture, which StartWebcam uses
        // later for its aspect ratio.
        Go(MainCamera().transform).AddComponent<MeshRenderer>().material.mainTexture = video;
        GameObject go = Go(), room = Go();
        var canvas = Rt(Go());
        canvas.sizeDelta = new Vector2(1000, 500);
        RawImage image = Ui<RawImage>(), still = Ui<RawImage>(), webcam = Ui<RawImage>();
        // The 1000x500 canvas is the area that the camera image must cover.
        var photo = Add<PhotoBehaviour>(go, "_canvas", canvas, "_image", image, "_isPlaying", true, "_isShowing", true);
        var fitter = room.AddComponent<AspectRatioFitter>();
        var ar = Add<ArRoomBehaviour>(room, "_arf", fitter, "_webcam", webcam);
        Start(go, room);

        // Covering the canvas keeps the full width of 1000, and 1000 × 1920 / 1080 ≈ 1777.8 rounds
        // to 1778.
        Assert.Equal(new Vector3(1000, 1778, 0), Round(image.rectTransform.sizeDelta)); // a 1080x1920 camera image
        PhotoBehaviour.ScaleStillImage(still);
        Assert.Equal(image.rectTransform.sizeDelta, still.rectTransform.sizeDelta);
        photo.StopCamera();
        Frame(0);
        Assert.False(((WebCamTexture)image.texture).isPlaying);

        // After 2.1 s the fitter takes the video's aspect ratio, 1280 / 720.
        ar.StartCoroutine(ar.StartWebcam());
        Run(2.1f);
        Assert.Equal(1280 / 720f, fitter.aspectRatio, 3);
        // Deactivating and reactivating the room gives its webcam image the video texture.
        room.SetActive(false);
        room.SetActive(true);
        Assert.Same(video, webcam.texture);
    }

    [Fact]
    public void MotionHelpersFollowGravityAndThenTheHead()
    {
        Clean();
        GameObject rig = Go(), go = Go(), cam = MainCamera(rig.transform).gameObject;
        Text t = Ui<Text>();
        Add<MoveControllerAccelerometer>(go, "t1", t, "t2", t, "t3", t, "t4", t);
        go.AddComponent<TransitionToVR>();
        // Gravity along -z gives the rig a pitch of 90 at start. Gravity along -x gives a roll of
        // 90 after 0.5 s.
        Input.gyro.gravity = new Vector3(0, 0, -1);
        Input.gyro.attitude = Quaternion.Euler(0, 30, 0);
        Start(go);
        Assert.Equal(new Vector3(90, 0, 0), Angles(rig));
        Input.gyro.gravity = new Vector3(-1, 0, 0);
        Run(0.5f);
        Assert.Equal(new Vector3(0, 0, 90), Angles(rig));
        // At first the camera is not turned; after 0.8 s more it takes the gyro's 30° yaw, and
        // later it follows the new 60°.
        Assert.Equal(Vector3.zero, Angles(cam));
        Run(0.8f);
        Assert.Equal(new Vector3(0, 30, 0), Angles(cam));
        Input.gyro.attitude = Quaternion.Euler(0, 60, 0);
        Run(2.1f);
        Assert.Equal(new Vector3(0, 60, 0), Angles(cam));
    }

    [Fact]
    public void TheWalkingCameraTakesTheRoomsYawWhicheverWayThePhoneFacedAtTheStart()
    {
        Clean();
        Input.gyro.attitude = Quaternion.Euler(0, 30, 0);
        Camera cam = MainCamera();
        cam.gameObject.AddComponent<Rigidbody>();
        GameObject go = Go();
        var move = Add<MoveController>(go, "Head", Go().AddComponent<GvrHead>(), "UnityCamera", cam, "CameraCollider", cam.gameObject.AddComponent<SphereCollider>());
        Start(go);
        // With the gyro yaw at 30, SetYawBase(20) leaves the camera at a yaw of 20.
        move.SetYawBase(20);
        Assert.Equal(new Vector3(0, 20, 0), Angles(cam.gameObject));
    }

    // A fresh scene; 0.1 s frames; UI objects; components added inactive with their serialized fields.
    static void Clean()
    {
        // Frame(0) right after the load lets the fresh scene take effect before any objects are
        // built.
        SceneManager.LoadScene("helpers");
        Frame(0);
    }

    static void Run(float seconds)
    {
        // Each pass runs one 0.1 s frame; Run(0.7f) gives seven. The 0.01 limit keeps float
        // leftovers from the subtraction, such as 1e-8, from adding an extra frame.
        for (; seconds > 0.01f; seconds -= 0.1f) Frame(0.1f);
    }

    static void Start(params GameObject[] objects)
    {
        // Activating the objects is what lets components added by Add run Awake and OnEnable, now
        // with their fields set; Frame(0) then lets Start run.
        foreach (GameObject go in objects) go.SetActive(true);
        Frame(0);
    }

    static GameObject Go(Transform parent = null)
    {
        // Every object has a RectTransform, so UI components can be added and Rt's cast holds.
        GameObject go = new GameObject("o", typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Ui<T>() where T : Component { return Go().AddComponent<T>(); }

    static RectTransform Rt(GameObject go) { return (RectTransform)go.transform; }

    /// <summary>
    /// Fields come in name and value pairs. A name that is not an instance field of T gives null
    /// from GetField, and SetValue on it throws.
    /// </summary>
    internal static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        // Unity does not call Awake on an inactive object, so the fields are set before the
        // component first runs.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
        return c;
    }

    static Vector3 Round(Vector3 v, float whole = 1e5f)
    {
        // Rounds each part to a whole number, then takes it modulo the given value. For example,
        // an angle of 359.7 rounds to 360 and modulo 360 reads 0.
        return new Vector3(Mathf.Round(v.x) % whole, Mathf.Round(v.y) % whole, Mathf.Round(v.z) % whole);
    }

    static Vector3 Angles(GameObject go) { return Round(go.transform.localEulerAngles, 360); }

    static Camera MainCamera(Transform parent = null)
    {
        GameObject go = Go(parent);
        // The MainCamera tag lets Camera.main find this camera.
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }
}
