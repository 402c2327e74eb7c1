// The PIYR scene ("place it in your room") as its scene file holds it: controllers, camera rig, image target, GUI, prefabs, wiring.
using System.Linq;
using Tordabex;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using static Kit;

/// <summary>
/// Builds the PIYR scene in code, in the order its scene file would hold it. The controllers come
/// first, then the AR camera rig, the catalogue's image target with its Models parent, and a
/// portrait canvas of panels, bars, menus and popups, then the prefabs made with Asset. Last come
/// the cross references and the menu state machine. Components get their fields as name/value
/// pairs, through Add or through a later Set when the value is made further down. Listeners are
/// hooked with On by target and method name. Lookups by name (Find, Named) only work once every
/// object they name has been created, so the order of steps matters. Thumbnail supplies the three
/// pairs several prefabs share.
/// </summary>
static class PiyrScene
{
    public static void Build()
    {
        // Controllers, one object each, named like their class (for `send`).
        Transform ctl = Go("Controllers").transform;
        // PIYRController is the target of most top bar, bottom bar and first launch buttons, and
        // it receives the biggest Set of references near the end.
        PIYRController pc = Go("PIYRController", ctl).Add<PIYRController>();
        GUIController gui = Go("GUIController", ctl).Add<GUIController>();
        // The pairs after the type go to the new component's fields; here _loadSystemLanguage
        // starts false.
        LanguageController lc = Go("LanguageController", ctl).Add<LanguageController>("_loadSystemLanguage", false);
        MenuController mc = Go("MenuController", ctl).Add<MenuController>();
        RoomController rc = Go("RoomController", ctl).Add<RoomController>();
        // The tutorial starts in phase None; TutorialController's many references are only filled
        // in near the end, once the hints and prefabs exist.
        TutorialController tc = Go("TutorialController", ctl).Add<TutorialController>("_phase", TutorialPhase.None);
        ExternalAssetController eac = Go("ExternalAssetController", ctl).Add<ExternalAssetController>();
        // The loader sits on the same object as the ExternalAssetController, and its
        // _onDownloadFinished event calls PlaceObject, so a finished download goes straight to
        // placing the object.
        AssetLoaderController loader = eac.gameObject.Add<AssetLoaderController>();
        On(Event(loader, "_onDownloadFinished"), eac, "PlaceObject");
        Go("PermissionsController", ctl).Add<PermissionsController>();
        // QueryPermissions is given CAMERA here; its Splash property is filled in only after the
        // splash and its SplashBehaviour are built further down.
        QueryPermissions qp = Go("QueryPermissions", ctl).Add<QueryPermissions>("permission", Permissions.CAMERA);
        Go("ProductInfoDownloaderJSON", ctl).Add<ProductInfoDownloaderJSON>();
        SystemInfoHelper sih = Go("SystemInfoHelper", ctl).Add<SystemInfoHelper>();
        Go("EnvironmentController", ctl).Add<EnvironmentController>("_environmentMap", new Texture2D(1, 1) { name = "environment map" });
        NativeShare share = Go("NativeShare", ctl).Add<NativeShare>();
        Go("DynamicDataSetLoader", ctl).Add<DynamicDataSetLoader>("dataSetName", "Catalogue");
        FiniteStateMachine fsm = Go("FSM", ctl).Add<FiniteStateMachine>();

        // The AR camera under its rig, the phone held flat towards the floor; its video background starts once the camera is allowed.
        Input.gyro.gravity = new Vector3(0, 0, -1);
        GameObject rig = Go("ARCamera");
        GameObject cam = Go("Camera", rig.transform);
        cam.tag = "MainCamera";
        // Pitching the camera 90 degrees about x turns its forward axis from +z to the rig's -y,
        // so it looks straight down.
        cam.transform.localRotation = Quaternion.Euler(90, 0, 0);
        cam.Add<Camera>();
        cam.Add<ComponentFactoryStarterBehaviour>();
        GameObject video = Go("BackgroundPlane", cam.transform, false);
        video.Add<BackgroundPlaneBehaviour>();
        video.Add<MeshRenderer>();
        // The Cardboard objects are named in GUIController's _menuGameObjects list, so they must
        // exist before that Named lookup at the end.
        Transform cardboard = Go("Cardboard").transform;
        Go("CardboardHead", cardboard, false).Add<GvrHead>();
        Go("CardboardController", cardboard, false);

        // The printed catalogue's marker; models are placed under it.
        GameObject target = Go("ImageTarget");
        // The trackable is named CatalogueCover; the model parent and the crosshair are children
        // of this target.
        target.Add<ImageTargetBehaviour>("mTrackableName", "CatalogueCover");
        MyTrackableEventHandler mteh = target.Add<MyTrackableEventHandler>();
        // This one transform later serves as the ExternalAssetController's marker, markerless and
        // model parent and as both of ObjectDebugBehaviour's tracking references, so every placed
        // model ends up under the image target.
        Transform models = Go("Models", target.transform).transform;
        // The manipulation controller lives on the model parent with _maxDistance 500, and both
        // the banner and the tutorial photo send their pointer-down events to its RayBanner.
        ObjectManipulationController omc = models.gameObject.Add<ObjectManipulationController>("_maxDistance", 500f);
        Go("ImageTargetFound", models).Add<MeshRenderer>();
        GameObject crosshair = Go("Crosshair", target.transform, false);

        // GUI: a portrait canvas in screen pixels, its origin at the screen's centre.
        GameObject canvas = Ui("Canvas Portrait", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
        canvas.Add<Canvas>();
        Transform c = canvas.transform;
        // A full-screen banner behind the GUI: a finger going down on it lets the placed product be dragged.
        On(Ui("Banner", c, 0, 0, Screen.width, Screen.height).Add<PointerDown>().onPointerDown, omc, "RayBanner");

        // The first launch's grey backdrop, under the top bar.
        Mover grey = Img("GreyTransparant", c).gameObject.Add<Mover>("seconds", 0.5f);
        grey.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        // Layout coordinates assume a 1080 by 1920 frame: y 880 with height 160 spans 800 to 960,
        // the top half-edge, just as the bottom bar at -880 spans -960 to -800.
        Transform top = Ui("Top Bar", c, 0, 880, 1080, 160).transform;
        // The hamburger toggle calls HamburgerToggle on the PIYRController with true; it starts
        // inactive and is reused as the FAQ button's target.
        Toggle hamburger = Tgl("Hamburger", top, null, true, pc, "HamburgerToggle", x: -460, active: false);
        Btn("Home", top, null, pc, "Home", x: 460);
        Btn("Freeze", top, null, rig.Add<FreezeCameraBehaviour>(), "FreezeCamera", x: 150);
        // The FAQ button calls the Toggle's isOn setter with false, so pressing it switches the
        // hamburger toggle off rather than opening anything itself.
        Btn("FAQButton", top, "Menu_faq", hamburger, "set_isOn", false, -300, active: false);
        Btn("UseCatalogueButton", top, null, pc, "CreateMarkerModal", x: 300, active: false);
        Text version = Txt("Version", top, "", 0, -60);
        // The debug button has no listener of its own; it and the gravity text go to
        // PIYRController as "but" and "test", and the other texts go to the
        // ExternalAssetController.
        Button debug = Btn("Debug", top, null, y: -120);
        Transform debugTexts = Ui("Debug Texts", debug.transform).transform;
        Text gravity = Txt("Gravity", debugTexts);
        Text productId = Txt("Product Id", debugTexts);
        Text objectTransform = Txt("Object Transform", debugTexts);
        Text cameraTransform = Txt("Camera Transform", debugTexts);
        // ObjectDebugBehaviour writes into its own fifth text and is given the model parent for
        // both its tracking references.
        debugTexts.gameObject.Add<ObjectDebugBehaviour>("_debugText", Txt("Object Debug", debugTexts), "_markerTracking", models, "_markerlessTracking", models);

        // First launch: the instruction pages and the question whether the printed catalogue is at hand.
        Mover topMenu = Ui("Top Menu", c, 0, 0, 1080, 1600).Add<Mover>("seconds", 0.5f);
        Txt("UseCatalogue_title", topMenu.transform, null, 0, 700);
        GameObject pager = Ui("ScrollView", topMenu.transform, 0, 100, 1000, 1000);
        // Four pages of the viewport's 1000 width fill a 4000 wide content; centred at x 1500, its
        // left edge lies at 1500 - 2000 = -500, the viewport's own left edge, so page 1 shows
        // first.
        RectTransform content = Ui("Content", pager.transform, 1500, 0, 4000, 1000).GetComponent<RectTransform>();
        GameObject[] pages = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            pages[i] = Ui("Page " + (i + 1), content);
            pages[i].Add<LayoutElement>();
        }
        Txt("Instructions_text", pages[0].transform);
        // Only horizontal scrolling is allowed; the pages are the snap items and the Drag
        // component forwards drag and drag-end to ScrollRectSnap.
        pager.Add<ScrollRect>("content", content, "vertical", false);
        ScrollRectSnap snap = pager.Add<ScrollRectSnap>("items", pages, "snapSpeed", 10f, "inertiaCutoffMagnitude", 500f);
        Drag drag = pager.Add<Drag>();
        On(drag.onDrag, snap, "OnDrag");
        On(drag.onEndDrag, snap, "DragEnd");
        // The arrows step the same snap component one page back or forward.
        Btn("Arrow Left", topMenu.transform, null, snap, "SnapToPrevious", x: -460, y: 100);
        Btn("Arrow Right", topMenu.transform, null, snap, "SnapToNext", x: 460, y: 100);
        GameObject center = Ui("Center Buttons", topMenu.transform, 0, -600, 1000, 160);
        center.Add<HorizontalLayoutGroup>();
        // The answer buttons are laid out side by side and move together with end 200 over 0.5
        // seconds.
        center.Add<LayoutGroupMover>("end", 200f, "seconds", 0.5f);
        // False comes first, so No is created and laid out before Yes. Each answer calls
        // SetUsingMarker with its own bool, then slides both the top menu and the grey backdrop
        // away.
        foreach (bool yes in new[] { false, true })
        {
            Button b = Btn(yes ? "UseCatalogueYes" : "UseCatalogueNo", center.transform, yes ? "UseCatalogue_yes" : "UseCatalogue_no", pc, "SetUsingMarker", yes);
            On(b.onClick, topMenu, "MoveOverSeconds");
            On(b.onClick, grey, "MoveOverSeconds");
        }

        // The tutorial's photo of a room, over the first launch's pages: a finger on it lets the placed product be dragged, as on the banner.
        GameObject photoBackground = Ui("PhotoBackground", c, active: false);
        Canvas bg = photoBackground.Add<Canvas>();
        GameObject roomPhoto = Ui("Photo", photoBackground.transform, 0, 0, Screen.width, Screen.height);
        roomPhoto.Add<Image>();
        On(roomPhoto.Add<PointerDown>().onPointerDown, omc, "RayBanner");

        // The menu states' panels (the first version's flow: categories, products, product info).
        Transform bottomMenu = Ui("Bottom Menu", c, 0, -400, 1080, 600).transform;
        Transform categories = Ui("Categories", bottomMenu, active: false).transform;
        // Ten category buttons; each switches the FSM to the state named SelectItem and passes its
        // index, 0 to 9, to SetProducts.
        for (int i = 0; i < 10; i++)
        {
            Button b = Btn("Category " + i, categories, null, fsm, "SwitchState", "SelectItem");
            On(b.onClick, eac, "SetProducts", i);
        }
        GameObject products = Ui("Products", bottomMenu, 0, 0, 1080, 400, false);
        Txt("Products_title", products.transform, "", 0, 250);
        // The content is as wide as its items (a horizontal layout group with a content size fitter); each arrow lies over its fade.
        RectTransform productContent = (RectTransform)Ui("Content", products.transform, 0, 0, 1080, 400).Add<ContentSizeFitter>().transform;
        // Clamped movement keeps the product row from scrolling past its ends; only horizontal
        // scrolling is on.
        ScrollRect productScroll = products.Add<ScrollRect>("content", productContent, "vertical", false, "movementType", ScrollRect.MovementType.Clamped);
        // The fades and arrows sit at x -500 and 500, near the ends of the 1080 wide row, and are
        // handed to ScrollbarBehaviour with a multiplier of 1.
        ScrollbarBehaviour scrollbar = products.Add<ScrollbarBehaviour>("_scrollRect", productScroll, "_scrollMultiplier", 1f,
            "_scrollFadeLeft", Img("Fade Left", products.transform, -500), "_scrollArrowLeft", Img("Scroll Left", products.transform, -500),
            "_scrollFadeRight", Img("Fade Right", products.transform, 500), "_scrollArrowRight", Img("Scroll Right", products.transform, 500));
        On(productScroll.onValueChanged, scrollbar, "OnScrolled");
        // The arrows are found again by the names given to their images just above, so those names
        // must match.
        foreach (string arrow in new[] { "Scroll Left", "Scroll Right" })
        {
            GameObject a = products.transform.Find(arrow).gameObject;
            // Pressing an arrow starts scrolling that way, and lifting the finger calls
            // OnArrowLeave.
            On(a.Add<PointerDown>().onPointerDown, scrollbar, arrow == "Scroll Left" ? "OnArrowLeftPress" : "OnArrowRightPress");
            On(a.Add<PointerUp>().onPointerUp, scrollbar, "OnArrowLeave");
        }
        GameObject productInfo = Ui("Product Info", bottomMenu, active: false);
        Button favourite = Btn("Favourite Button", productInfo.transform, null, x: 400);
        // One click both swaps the favourite sprite and tells PIYRController, which also receives
        // this swap behaviour as _favoriteButton.
        ButtonSwapBehaviour favouriteSwap = favourite.gameObject.Add<ButtonSwapBehaviour>("_activeSprite", Sprite("favourite"), "_inactiveSprite", Sprite("not favourite"));
        On(favourite.onClick, favouriteSwap, "ToggleButton");
        On(favourite.onClick, pc, "FavoriteButtonChanged");
        // ProductInfoBehaviour gets empty texts for id, title, type and price, the favourite swap
        // and a RawImage thumbnail.
        ProductInfoBehaviour pib = productInfo.Add<ProductInfoBehaviour>("_idText", Txt("Id", productInfo.transform, ""),
            "_titleText", Txt("Title", productInfo.transform, ""), "_typeText", Txt("Type", productInfo.transform, ""),
            "_priceText", Txt("Price", productInfo.transform, ""), "_favoriteButton", favouriteSwap,
            "_thumbnailImage", Ui("Thumbnail", productInfo.transform).Add<RawImage>());
        // The bottom's transparent strip also moves over 0.5 seconds, like the grey backdrop.
        Img("Transparant Bottom", c, 0, -700).gameObject.Add<Mover>("seconds", 0.5f);

        Transform bar = Ui("Bottom Bar", c, 0, -880, 1080, 160).transform;
        Btn("Categories Button", bar, "Categories_title", pc, "BottomBarFirstButtonAction", false, -400);
        Btn("Repose Button", bar, "Button_repose", eac, "ReposeObject", x: -130);
        // The photo button is kept so the Photobox panel can also open on its click further down.
        Button photo = Btn("Photo Button", bar, "Button_photo", rc, "Snapshot", x: 130);
        Btn("Item Button", bar, "Button_info", pc, "BottomBarLastButtonAction", x: 400);

        // The menus MenuController opens and closes (the later version's flow), each with an animator.
        Transform favouritesMenu = Ui("FavouritesMenu", c, 0, 0, 1080, 1200).transform;
        Animator favouritesAnim = Anim(favouritesMenu.gameObject, "FavouritesMenu");
        Transform categoryMenu = Ui("CategoryMenu", c, 0, 0, 1080, 1200).transform;
        Animator categoryAnim = Anim(categoryMenu.gameObject, "CategoryMenu");
        Transform productsMenu = Ui("ProductsMenu", c, 0, 0, 1080, 1200).transform;
        Animator productsAnim = Anim(productsMenu.gameObject, "ProductsMenu");
        Transform galleryMenu = Ui("GalleryMenu", c, 0, 0, 1080, 1200).transform;
        Animator galleryAnim = Anim(galleryMenu.gameObject, "GalleryMenu");
        Transform infoMenu = Ui("InfoMenu", c, 0, 0, 1080, 1200).transform;
        Animator infoAnim = Anim(infoMenu.gameObject, "InfoMenu");
        // Each menu gets a child called Content before anything looks it up with Find("Content"),
        // plus a Back button calling MenuController.Back.
        foreach (Transform menu in new[] { favouritesMenu, categoryMenu, productsMenu, galleryMenu, infoMenu })
        {
            Ui("Content", menu, 0, 0, 1080, 1000);
            Btn("Back", menu, null, mc, "Back", y: 550);
        }
        // ProductMenu is built before CategoryMenu because the category menu gets it as
        // _productMenu; both lists fill their menu's Content.
        ProductMenu productMenu = productsMenu.gameObject.Add<ProductMenu>("_productItemParent", productsMenu.Find("Content"), "_title", Txt("Title", productsMenu, "", 0, 500));
        CategoryMenu categoryMenuScript = categoryMenu.gameObject.Add<CategoryMenu>("_menuItemParent", categoryMenu.Find("Content"), "_productMenu", productMenu);
        Txt("Categories_title", categoryMenu, null, 0, 500);
        FavoriteMenu favoriteMenu = favouritesMenu.gameObject.Add<FavoriteMenu>("_favoriteParent", favouritesMenu.Find("Content"), "_title", Txt("Title", favouritesMenu, "", 0, 500));
        GameObject options = Ui("GalleryImageOptions", galleryMenu, 0, 0, 1080, 1200);
        // The gallery options panel has its own animator; ClosePreviewedRoom on it is the target
        // of the Close button.
        Animator optionsAnim = Anim(options, "GalleryImageOptions", "Open Delete Close");
        ClosePreviewedRoom close = options.Add<ClosePreviewedRoom>();
        GameObject photoBox = Ui("Photo Box", Ui("Container", options.transform).transform);
        photoBox.Add<AspectRatioFitter>();
        Btn("Delete Room", options.transform, null, rc, "DeleteCurrentRoomModal", x: -300, y: -500);
        Btn("Load", options.transform, null, rc, "Load", y: -500);
        Btn("Share", options.transform, null, share, "SharePreview", x: 300, y: -500);
        // Close first clears the previewed room, then fires the options animator's Toggle trigger.
        On(Btn("Close", options.transform, null, close, "ClearCurrentlyPreviewedRoom", y: 550).onClick, optionsAnim, "SetTrigger", "Toggle");
        GameObject galleryContent = galleryMenu.Find("Content").gameObject;
        // The gallery grid lives on the menu's Content with a 300 cell width; the photo box keeps
        // its aspect ratio through its AspectRatioFitter.
        GalleryMenu galleryMenuScript = galleryMenu.gameObject.Add<GalleryMenu>("_content", galleryContent, "_galleryImageOptions", options,
            "_galleryPhoto", Ui("Photo", photoBox.transform).Add<RawImage>(), "_grid", galleryContent.Add<GridLayoutGroup>(), "_cellWidth", 300f);
        InfoViewBehaviour infoView = infoMenu.gameObject.Add<InfoViewBehaviour>("_parent", infoMenu.Find("Content"),
            "_noProductsMessage", Txt("info_no_products", infoMenu.Find("Content")).gameObject);

        // The later version's tool bar and the placed product's info tray.
        Transform tools = Ui("Tool Bar", c, 0, -740, 1080, 120).transform;
        // Each menu button fires its own animator's Toggle trigger and passes that animator to
        // CloseAllButThis, so opening one menu closes the others.
        Button add = Btn("Add Button", tools, null, categoryAnim, "SetTrigger", "Toggle", -450);
        On(add.onClick, mc, "CloseAllButThis", categoryAnim);
        GameObject addRipple = Img("Add Ripple", tools, -450, 0, false).gameObject;
        GameObject itemInfo = Ui("Item Info", c, 0, -500, 1080, 300);
        // The item info tray's animator is built with these four strings as its transitions.
        Animator itemInfoAnim = Anim(itemInfo, "ItemInfo", "Entry Open Open", "Close Open Open", "Open Close Close", "* Reset Entry");
        Button info = Btn("Info Button", tools, "Button_info", x: -300);
        Button swap = Btn("Swap_button", tools, null, x: -150);
        GameObject swapRipple = Img("Swap Ripple", tools, -150, 0, false).gameObject;
        Transform popup = Ui("Popup", itemInfo.transform).transform;
        // ItemInfoBehaviour gets the info and swap buttons and the popup's four texts as
        // GameObjects, not Text components.
        ItemInfoBehaviour itemInfoScript = itemInfo.Add<ItemInfoBehaviour>("_popup", popup, "_infoButton", info.gameObject, "_swapButton", swap.gameObject,
            "_prodName", Txt("Name", popup, "").gameObject, "_prodFacts", Txt("Facts", popup, "").gameObject,
            "_prodArtNo", Txt("Article", popup, "").gameObject, "_prodPrice", Txt("Price", popup, "").gameObject);
        On(info.onClick, itemInfoScript, "ToggleItemInfo");
        On(swap.onClick, itemInfoScript, "ToggleSwapping");
        // Swap, besides toggling swapping, closes every menu but the category menu via
        // CloseAllButThisSwap.
        On(swap.onClick, mc, "CloseAllButThisSwap", categoryAnim);
        Btn("Delete Button", tools, null, rc, "DeleteProductFromCurrentRoom", x: 0);
        Btn("Copy Button", tools, null, rc, "CopyProduct", x: 75);
        // The info list button rebuilds the info view's products, then toggles the info menu and
        // closes the others.
        Button list = Btn("Info List Button", tools, null, infoView, "CreateProducts", x: 150);
        Button favourites = Btn("Favourites Button", tools, "Menu_favourites", favouritesAnim, "SetTrigger", "Toggle", 300);
        Button gallery = Btn("Gallery Button", tools, "Menu_gallery", galleryAnim, "SetTrigger", "Toggle", 450);
        On(list.onClick, infoAnim, "SetTrigger", "Toggle");
        On(list.onClick, mc, "CloseAllButThis", infoAnim);
        On(favourites.onClick, mc, "CloseAllButThis", favouritesAnim);
        On(gallery.onClick, mc, "CloseAllButThis", galleryAnim);

        // The photo just taken, to save or share.
        GameObject photoboxPanel = Ui("Photobox", c, 0, 0, 1080, 1400, false);
        On(photo.onClick, photoboxPanel, "SetActive", true);
        GameObject frame = Ui("Frame", photoboxPanel.transform);
        frame.Add<AspectRatioFitter>();
        RawImage photoboxPhoto = Ui("Photo", frame.transform).Add<RawImage>();
        // Save stores the photo and then hides the panel; Share leaves it open, and Close only
        // hides it.
        On(Btn("Save", photoboxPanel.transform, null, rc, "Save", x: -300, y: -600).onClick, photoboxPanel, "SetActive", false);
        Btn("Share", photoboxPanel.transform, null, share, "Share", y: -600);
        Btn("Close", photoboxPanel.transform, null, photoboxPanel, "SetActive", false, 300, -600);

        // The hamburger menu (the Instructions state): instructions, FAQ, units and eye height, tutorial again.
        Transform menuPanel = Ui("Hamburger Menu", c, 0, 0, 1080, 1600, false).transform;
        Tgl("InstructionsButton", menuPanel, "Menu_instructions", false, y: 700);
        Txt("Instructions_text", menuPanel, null, 0, 500);
        Text faq = Txt("FAQ_text", menuPanel, null, 0, 300);
        faq.gameObject.Add<IsMultiline>();
        Txt("Menu_units", menuPanel, null, 0, 100);
        // Active and inactive colours, black and mid grey, mark the chosen unit button.
        HamburgerMenu hm = menuPanel.gameObject.Add<HamburgerMenu>("_activeColor", Color.black, "_inactiveColor", new Color(0.5f, 0.5f, 0.5f, 1f));
        // HamburgerMenu must exist before these buttons, which call it; its button and input
        // fields are therefore set afterwards with Set rather than passed to Add.
        Set(hm, "_metricButton", Btn("Metric", menuPanel, "Menu_metric", hm, "SetUnits", true, -200, 0).image,
            "_imperialButton", Btn("Imperial", menuPanel, "Menu_imperial", hm, "SetUnits", false, 200, 0).image);
        Txt("Menu_height", menuPanel, null, 0, -100);
        Set(hm, "_mInput", Ui("Height m", menuPanel, -300, -200).Add<InputField>(), "_cmInput", Ui("Height cm", menuPanel, 100, -200).Add<InputField>(),
            "_mft", Txt("Unit m", menuPanel, "m", -150, -200), "_cmin", Txt("Unit cm", menuPanel, "cm", 250, -200));
        // Both height fields are found again by name and report a finished edit to OnChangeHeight.
        foreach (string field in new[] { "Height m", "Height cm" })
            On(menuPanel.Find(field).GetComponent<InputField>().onEndEdit, hm, "OnChangeHeight");
        Btn("Restart Tutorial", menuPanel, null, tc, "RestartTutorial", y: -400);

        // Tutorial hints, the marker's crosshair aside.
        GameObject skip = Btn("Skip", c, "Button_skip", tc, "SkipTutorial", x: 400, y: 760, active: false).gameObject;
        GameObject selectHand = Img("Select Hand", c, active: false).gameObject;
        GameObject moveHand = Img("Move Hand", c, active: false).gameObject;
        GameObject rotateHand = Img("Rotate Hand", c, active: false).gameObject;
        // The hints let the finger through to what they point at.
        foreach (GameObject hint in new[] { addRipple, swapRipple, selectHand, moveHand, rotateHand }) hint.GetComponent<Image>().raycastTarget = false;
        // The no-internet popup starts hidden at y 600 and is handed to the
        // ExternalAssetController.
        GameObject internet = Img("Internet Popup", c, 0, 600, false).gameObject;
        Txt("popup_No_Internet", internet.transform);
        PopupBehaviour internetPopup = internet.Add<PopupBehaviour>();

        // Splash (downloads the catalogue), the new features' tour and the alerts, on top.
        GameObject splash = Img("Splash", c).gameObject;
        splash.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        Txt("Loading", splash.transform);
        GameObject tour = Ui("NewFeatures", c, 0, 0, 1080, 1600, false);
        NewFeaturesBehaviour nfb = tour.Add<NewFeaturesBehaviour>("_activeColor", Color.black, "_inactiveColor", new Color(0.5f, 0.5f, 0.5f, 1f));
        Txt("newfeatures_title", tour.transform, null, 0, 600);
        Txt("newfeatures_text", tour.transform, null, 0, 400);
        Image[] icons = new Image[3];
        // The tour's icons sit at x = (i - 1) * 200, that is -200, 0 and 200, and each passes its
        // index 0 to 2 to ChangeIcons.
        for (int i = 0; i < 3; i++) icons[i] = Btn("Icon " + (i + 1), tour.transform, null, nfb, "ChangeIcons", i, (i - 1) * 200, 0).image;
        // The Play button starts hidden and completes the tour when pressed.
        Set(nfb, "_icons", icons, "_playButton", Btn("Play", tour.transform, "Play", nfb, "CompleteNewFeatures", y: -400, active: false).gameObject);
        splash.Add<SplashBehaviour>("_nfb", nfb);
        // QueryPermissions gets the splash's behaviour, which was only just added.
        qp.Splash = splash.GetComponent<SplashBehaviour>();
        // Alerts is the canvas's last child, so alerts draw over everything else.
        GameObject alerts = Ui("Alerts", c, 0, 0, 1080, 1920);
        AlertController alertController = alerts.Add<AlertController>("_background", Img("Alert Background", alerts.transform).gameObject);

        // Prefabs.
        GameObject alertButton = Asset(Btn("AlertButton", null, "Label").gameObject);
        GameObject alert = Ui("Alert", null, 0, 0, 900, 600);
        alert.Add<AlertBehaviour>("_buttonPrefab", alertButton, "_buttonParent", Ui("Buttons", alert.transform, 0, -200).transform,
            "_messageText", Txt("Message", alert.transform, ""));
        Set(alertController, "_modelPrefab", Asset(alert));

        // The product menu item, 600 by 400, becomes the ExternalAssetController's
        // _productMenuPrefab at the end; clicking it calls SetActiveProduct.
        GameObject productMenuItem = Btn("ProductMenuItem", null, null).gameObject;
        productMenuItem.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 400);
        ProductBehaviour pb = productMenuItem.Add<ProductBehaviour>("_loader", Img("Loader", productMenuItem.transform, active: false).gameObject);
        Ui("Thumbnail", productMenuItem.transform).Add<RawImage>();
        On(productMenuItem.GetComponent<Button>().onClick, pb, "SetActiveProduct");

        GameObject categoryItem = Ui("CategoryItem", null, 0, 0, 600, 100);
        categoryItem.Add<Text>();
        // Category items report their click through OnMenuItemClick; the prefab goes to
        // CategoryMenu.
        CategoryItem ci = categoryItem.Add<CategoryItem>();
        On(categoryItem.Add<Button>().onClick, ci, "OnMenuItemClick");
        Set(categoryMenuScript, "_menuItemPrefab", Asset(categoryItem));

        GameObject productItem = Btn("ProductItem", null, null).gameObject;
        // Passing the Thumbnail array gives the ProductItem its image, loader and error fields in
        // one call.
        ProductItem pi = productItem.Add<ProductItem>(Thumbnail(productItem.transform));
        On(productItem.GetComponent<Button>().onClick, pi, "OnMenuItemClick");
        Set(productMenu, "_productItemPrefab", Asset(productItem));

        GameObject[] tutorialItems = new GameObject[3];
        // Each tutorial item uses its id both as the button's text and as _productId.
        string[] tutorialIds = { "81234567", "82345678", "83456789" };
        TutorialPhase[] tutorialPhases = { TutorialPhase.AddProduct, TutorialPhase.AddSecondProduct, TutorialPhase.SwapProduct };
        for (int i = 0; i < 3; i++)
        {
            GameObject item = Btn("TutorialProductItem", null, tutorialIds[i]).gameObject;
            // Only the second item, the AddSecondProduct one, gets _modelPosition (-20, 0, 0),
            // matching the x of -20 in _moveSecondProductTarget below; the others use zero.
            TutorialProductItem tpi = item.Add<TutorialProductItem>("_phase", tutorialPhases[i], "_productId", tutorialIds[i],
                "_modelPosition", i == 1 ? new Vector3(-20, 0, 0) : Vector3.zero);
            On(item.GetComponent<Button>().onClick, tpi, "OnMenuItemClick");
            tutorialItems[i] = Asset(item);
        }

        GameObject favouriteItem = Ui("Favourite", null);
        FavoriteContainer fc = favouriteItem.Add<FavoriteContainer>(Thumbnail(favouriteItem.transform));
        // The Remove button calls Unfavorite with true and sits at (40, 40) on the item.
        Btn("Remove", favouriteItem.transform, null, fc, "Unfavorite", true, 40, 40);
        Set(favoriteMenu, "_favoritePrefab", Asset(favouriteItem));

        GameObject galleryRoom = Btn("GalleryRoom", null, null).gameObject;
        Ui("Thumbnail", galleryRoom.transform).Add<RawImage>();
        RoomView rv = galleryRoom.Add<RoomView>();
        // Each gallery room carries a Delete button at (40, 40) calling DeleteRoomModal.
        Btn("Delete", galleryRoom.transform, null, rv, "DeleteRoomModal", x: 40, y: 40);
        Set(galleryMenuScript, "_galleryRoomPrefab", Asset(galleryRoom));

        GameObject infoItem = Ui("InfoItem", null, 0, 0, 1000, 200);
        // The info item gets its thumbnail fields and then its label through Set; the Shop button
        // has no listener here.
        Set(infoItem.Add<InfoViewItemBehaviour>(Thumbnail(infoItem.transform)), "_infoLabel", Txt("Label", infoItem.transform, ""));
        Btn("Shop", infoItem.transform, "Buy online", x: 400);
        Set(infoView, "_productPrefab", Asset(infoItem));

        GameObject[] containers = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject container = Go(i == 0 ? "ProductObjectContainer" : "TutorialObjectContainer");
            // Index 0 builds a ProductObjectContainer and index 1 a TutorialObjectContainer, which
            // can share the variable only because it is a ProductObjectContainer too.
            ProductObjectContainer poc = i == 0 ? container.Add<ProductObjectContainer>() : container.Add<TutorialObjectContainer>();
            AssetLoaderController alc = container.Add<AssetLoaderController>();
            Set(poc, "_alc", alc, "_spinner", Go("Spinner", container.transform), "_appearDuration", 0.5f);
            // Each container's finished download calls both LoadObject and FinishedLoading on the
            // container.
            On(Event(alc, "_onDownloadFinished"), poc, "LoadObject");
            On(Event(alc, "_onDownloadFinished"), poc, "FinishedLoading");
            containers[i] = Asset(container);
        }

        // Serialized references between them.
        Set(pc, "_lc", lc, "_eac", eac, "_sih", sih, "_currentFSM", fsm, "_buildVersion", version, "_productInfoBehaviour", pib,
            "_scrollView", pager, "test", gravity, "but", debug, "_arCam", video, "_trackingHandler", mteh, "_favoriteMenu", favoriteMenu,
            "_favoriteButton", favouriteSwap);
        // The model parent fills three of the ExternalAssetController's parent fields, and the two
        // container prefabs split by index 0 for products and 1 for the tutorial.
        Set(eac, "_assetLoader", loader, "_markerParent", models, "_markerlessParent", models, "_models", models,
            "_productMenuPrefab", Asset(productMenuItem), "_productMenuParent", productContent, "_productScroll", scrollbar,
            "_internetPopup", internetPopup, "_productObjectContainerPrefab", containers[0], "_tutorialObjectContainerPrefab", containers[1],
            "_categoryMenu", categoryMenuScript, "_favoriteMenu", favoriteMenu, "_productId", productId,
            "_objectTransform", objectTransform, "_cameraTransform", cameraTransform);
        // The animator order here is the five menus' order above.
        Set(mc, "_animators", new[] { favouritesAnim, categoryAnim, productsAnim, galleryAnim, infoAnim });
        Set(rc, "_galleryMenu", galleryMenuScript, "_photoboxPhoto", photoboxPhoto, "_galleryImageAnimator", optionsAnim);
        // The tutorial's twelve buttons are looked up by name, so renaming any of them also means
        // changing this list.
        Set(tc, "_omc", omc, "_skipButton", skip, "_selectHand", selectHand, "_moveHand", moveHand, "_rotateHand", rotateHand,
            "_oneSelectPosition", new Vector3(0, -100, 0), "_twoSelectPosition", new Vector3(-110, -100, 0),
            "_addRipple", addRipple, "_swapRipple", swapRipple, "_crosshair", crosshair, "_categoryMenu", categoryMenuScript, "_productMenu", productMenu,
            "_addProductPrefab", tutorialItems[0], "_addSecondProductPrefab", tutorialItems[1], "_swapProductPrefab", tutorialItems[2],
            "_moveProductTarget", new Vector3(0, 0, 20), "_rotateProductTarget", new Vector3(0, 90, 0),
            "_moveSecondProductTarget", new Vector3(-20, 0, 20), "_rotateSecondProductTarget", new Vector3(0, 270, 0), "_bg", bg,
            "_buttons", Named("Add Button", "Swap_button", "Info Button", "Delete Button", "Copy Button", "Info List Button", "Favourites Button", "Gallery Button",
                "Categories Button", "Repose Button", "Photo Button", "Item Button").Select(go => go.GetComponent<Button>()).ToArray());
        // GUIController gets the FAQ text and a list of GUI objects looked up by name, all created
        // above.
        Set(gui, "_faqText", faq, "_menuGameObjects", Named("Arrow Left", "Arrow Right", "Bottom Bar", "Bottom Menu", "Canvas Portrait",
            "CardboardController", "CardboardHead", "Center Buttons", "FAQButton", "GreyTransparant", "Hamburger", "ImageTarget",
            "InstructionsButton", "Item Button", "Photo Button", "Products_title", "Repose Button", "Top Bar", "Top Menu", "Transparant Bottom",
            "UseCatalogueButton", "UseCatalogueNo", "Categories", "Products", "Product Info", "Hamburger Menu"));

        // The menu states and the GUI elements each one shows; the first is the state the scene starts in.
        string[][] states =
        {
            new[] { "LiveView" }, new[] { "SelectCategory", "Bottom Menu", "Categories" }, new[] { "SelectItem", "Bottom Menu", "Products" },
            new[] { "ItemInfo", "Bottom Menu", "Product Info" }, new[] { "Instructions", "Hamburger Menu", "GreyTransparant" }
        };
        // Each state becomes a child of FSM named by its first entry, and the rest become its GUI
        // elements. For example, { "SelectItem", "Bottom Menu", "Products" } is the state the
        // category buttons switch to by that name, showing those two objects.
        State[] fsmStates = states.Select(s => Go(s[0], fsm.transform).Add<State>("_guiElements", s.Skip(1).ToArray())).ToArray();
        Set(fsm, "_states", fsmStates);
        // PIYRController's stateBeforeHamburgerOpen starts as LiveView, the first state.
        Set(pc, "stateBeforeHamburgerOpen", fsmStates[0]);
    }

    // A menu item's thumbnail: the image (shown once loaded), its loading and its error sign.
    static object[] Thumbnail(Transform item)
    {
        // The thumbnail image and error sign start hidden and the loader starts shown; the image
        // goes in as an Image, the other two as GameObjects.
        return new object[] { "_thumbnailImage", Img("Thumbnail", item, active: false), "_thumbnailLoader", Img("Loader", item).gameObject,
            "_thumbnailError", Img("Error", item, active: false).gameObject };
    }
}
