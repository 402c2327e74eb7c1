/*
 * Coordinates the AR session as a single scene-wide instance: Awake registers it, reads the
 * first-launch flag, builds the locale table and tells the host plugin loading is done; Start then
 * picks the language, loads its text and builds the GUI. SetUsingMarker switches between
 * catalogue-marker tracking and gyro-only viewing, restarting the Vuforia trackers and resetting
 * the camera rig. The bottom-bar buttons and the Escape key move a FiniteStateMachine between
 * LiveView, SelectCategory, SelectItem and ItemInfo. The active product and its placed container
 * are held here, and setting the container also hands it to the models'
 * ObjectManipulationController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PIYRController : MonoBehaviour
{
    [SerializeField]
    LanguageController _lc;
    [SerializeField]
    ExternalAssetController _eac;
    [SerializeField]
    SystemInfoHelper _sih;
    [SerializeField]
    string _region;
    [SerializeField]
    string _language;
    [SerializeField]
    string _locale;
    [SerializeField]
    private FiniteStateMachine _currentFSM;

    /// <summary>
    /// Serialized default is true; Awake clears it whenever the firstTime preference already
    /// exists, and Start then ends the first-time flow at once.
    /// </summary>
    [SerializeField]
    private bool _firstTime = true;
    public bool FirstTime
    {
        get { return _firstTime; }
    }

    [SerializeField]
    private Text _buildVersion;

    [SerializeField]
    private ProductInfoBehaviour _productInfoBehaviour;
    private Product _activeProduct;

    /// <summary>
    /// Starts true; only SetUsingMarker changes it, and ObjectDebugBehaviour reads it through
    /// UsingMarker to choose which tracking root to inspect.
    /// </summary>
    [SerializeField]
    private bool _usingMarker = true;

    [SerializeField]
    private GameObject _scrollView;

    [SerializeField]
    private State stateBeforeHamburgerOpen;

    /// <summary>
    /// Filled once in Awake and read by MapLocaleToLanguage.
    /// </summary>
    private Dictionary<string, string> _localeToLanguage;

    [SerializeField]
    private GameObject _arCam;
    [SerializeField]
    private Vuforia.MyTrackableEventHandler _trackingHandler;
    [SerializeField]
    private FavoriteMenu _favoriteMenu;
    [SerializeField]
    private ButtonSwapBehaviour _favoriteButton;
    private ProductObjectContainer _activeProductObjectContainer;

    public enum Mode { MarkerTracked, Gyro, Photo }
    /// <summary>
    /// Set from the marker choice in SetUsingMarker and GoToLiveFromTutorial.
    /// </summary>
    public Mode CurrentMode { get; set; }

    public GameObject ArCam
    {
        get { return _arCam; }
    }

    public Vuforia.MyTrackableEventHandler TrackingHandler
    {
        get { return _trackingHandler; }
    }

    public string Locale
    {
        get { return _locale; }
    }

    public string Language
    {
        get { return _language; }
    }

    // The active container is also the one the touch gestures move, turn and scale; its product is the active product.
    public ProductObjectContainer ActiveProductObjectContainer
    {
        get { return _activeProductObjectContainer; }
        set
        {
            _activeProductObjectContainer = value;
            // Unity's implicit bool treats null and destroyed containers alike; either clears the
            // active product and switches manipulation off.
            _activeProduct = value ? value.Product : null;
            // Manipulation targets the container's own transform, so gestures move the whole
            // placed product.
            _eac.Models.GetComponent<ObjectManipulationController>().ToggleManupulation(value ? value.transform : null);
        }
    }

    public bool DoneNewFeatures
    {
        // GetInt gives 0 for a missing key, so this reads false until it has been set to true
        // once.
        get { return PlayerPrefs.GetInt("DoneNewFeatures") == 1; }
        set { PlayerPrefs.SetInt("DoneNewFeatures", value ? 1 : 0); }
    }

    public bool DoneTutorial
    {
        // Same storage rule as DoneNewFeatures, under its own key.
        get { return PlayerPrefs.GetInt("DoneTutorial") == 1; }
        set { PlayerPrefs.SetInt("DoneTutorial", value ? 1 : 0); }
    }

    // "B3B3B3" or "D8D8D8FF"; alpha is 1 when left out.
    public static Color hexToColor(string hex)
    {
        float[] c = { 1f, 1f, 1f, 1f };
        // Each two-character pair fills the next channel: "B3B3B3" gives three pairs of 0xB3 =
        // 179, so r, g and b are 179/255 ≈ 0.70 and alpha keeps its default of 1. A trailing odd
        // character is ignored, since Length / 2 rounds down.
        for (int i = 0; i < hex.Length / 2; i++)
        {
            c[i] = System.Convert.ToInt32(hex.Substring(i * 2, 2), 16) / 255f;
        }
        return new Color(c[0], c[1], c[2], c[3]);
    }

    public FiniteStateMachine CurrentFSM
    {
        get { return _currentFSM; }
    }

    public Product ActiveProduct
    {
        get { return _activeProduct; }
        set { _activeProduct = value; }
    }

    public Text test;

    [SerializeField]
    private Button but;

    /// <summary>
    /// Null until the first Awake runs.
    /// </summary>
    private static PIYRController _instance = null;
    public static PIYRController instance
    {
        get { return _instance; }
    }
    public bool UsingMarker
    {
        get { return _usingMarker; }
    }

    void Awake()
    {
        // A second instance logs an error but keeps running; the static reference stays with the
        // first.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("Only one instance of this class is allowed.");
        }

        if (PlayerPrefs.HasKey("firstTime"))
        {
            _firstTime = false;
        }

        // Written on every launch, so the HasKey test above is false only on a run with no stored
        // preference.
        PlayerPrefs.SetString("firstTime", "True");

        // End resets
        _activeProduct = null;

        _localeToLanguage = new Dictionary<string, string>();
        CreateLocaleToLanguageDictionary();

        // The host plugin is told loading has finished during Awake, before Start loads the
        // language and GUI.
        HostPluginInterface.instance.PluginLoadCompleted();

        // The build version label is filled only in debug builds.
        if (Debug.isDebugBuild)
        {
            _buildVersion.text = VersionContainer.LocalVersion.ToString();
        }
        else
        {
            _buildVersion.text = string.Empty;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // States are matched by the text of their names; from SelectItem,
            // BottomBarFirstButtonAction steps back to SelectCategory.
            if (_currentFSM.getCurrentState().ToString().Contains("SelectItem"))
            {
                BottomBarFirstButtonAction(false);
            }
            else if (_currentFSM.getCurrentState().ToString().Contains("SelectCategory"))
            {
                //Go back to LiveView
                BottomBarFirstButtonAction(false);
            }
        }
        // The debug button's visibility is reset every frame to match the build type.
        if (Debug.isDebugBuild)
        {
           but.gameObject.SetActive(true);
        }
        else
        {
            but.gameObject.SetActive(false);
        }
    }

    private void FixVuforiaUpVector()
    {
        // Vuforia's up direction is taken as negative y here.
        Vector3 vuforiaUpVector = new Vector3(0f, -1f, 0f);
        // The gyro gravity has z negated and is rotated by the screen-orientation fix before use.
        Vector3 gravityUp = GetRotFix() * new Vector3(Input.gyro.gravity.x, Input.gyro.gravity.y, -Input.gyro.gravity.z);
        gravityUp.Normalize();
        test.text = gravityUp.ToString();


        // Transform into camera space
        Matrix4x4 transMat = Matrix4x4.TRS(Camera.main.transform.position, Camera.main.transform.rotation, Vector3.one);

        Matrix4x4 invTransMat = transMat;
        Vector4 vec4 = new Vector4(gravityUp.x, gravityUp.y, gravityUp.z, 0f);
        // MultiplyVector uses only the matrix's rotation and scale, so the camera position in the
        // TRS has no effect on this direction.
        Vector3 newVec = invTransMat.MultiplyVector(vec4);

        // The rotation that carries (0, -1, 0) onto the transformed gravity becomes the correction
        // for the camera's parent.
        Quaternion correction = Quaternion.FromToRotation(vuforiaUpVector, newVec);

        // The above code corrects everything! But removes any potential other changes (translation and rotation) to be lost. Therefore we need a multiplication
        // to take into account the new rotation. Quaternion multiplication is non-commutative!
        Quaternion oldRot = Camera.main.transform.parent.transform.localRotation;
        MyDebug.Log("GravityUp: " + gravityUp + "\nnewVec: " + newVec + "\nCorrection: " + correction + "\nOld rot: " + oldRot);
        Camera.main.transform.parent.transform.localRotation = correction * oldRot;

        // The parent's position is rotated by the same correction, so the rig's offset turns
        // together with its orientation.
        Camera.main.transform.parent.transform.localPosition = correction * Camera.main.transform.parent.transform.localPosition;
        MyDebug.Log("New rot: " + Camera.main.transform.parent.transform.localRotation);
    }
    private Quaternion GetRotFix()
    {
        // Portrait turns -90 degrees about z and PortraitUpsideDown +90; both landscape
        // orientations and any other value need no turn.
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            return Quaternion.Euler(0, 0, -90);
        }

        else if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.Landscape)
        {
            return Quaternion.identity;
        }

        else if (Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            return Quaternion.identity;
        }

        else if (Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            return Quaternion.Euler(0, 0, 90);
        }

        return Quaternion.identity;
    }

    private Quaternion GetDeviceAttitude()
    {
        // Negating z and w turns the gyroscope's right-handed attitude into Unity's left-handed
        // convention, and the orientation fix is then applied in front of it.
        Quaternion deviceAttitude = new Quaternion(Input.gyro.attitude.x, Input.gyro.attitude.y, -Input.gyro.attitude.z, -Input.gyro.attitude.w);
        return GetRotFix() * deviceAttitude;
    }

    private Vector3 GetGravity()
    {
        // The inverse attitude carries world down into the device's frame, giving gravity as the
        // device sees it.
        return Quaternion.Inverse(GetDeviceAttitude()) * new Vector3(0, -1, 0);
    }

    // Hard coding the size of the zone around the target per locale, basically tweaking
    //the size of the zone until it looks correct
    public float CreateLocaleToSize()
    {
        // Listed Asian locales give 0.2, en_AU 0.211 and the Spanish regional locales 0.205; any
        // other value, null included, falls to the default 0.224.
        switch (_locale)
        {
            case "zh_CN":
                return 0.2f;
            case "zh_HK":
                return 0.2f;
            case "zh_TW":
                return 0.2f;
            case "en_HK":
                return 0.2f;
            case "en_MY":
                return 0.2f;
            case "en_TH":
                return 0.2f;
            case "th_TH":
                return 0.2f;
            case "en_SG":
                return 0.2f;
            case "en_AU":
                return 0.211f;
            case "eu_ES":
                return 0.205f;
            case "ca_ES":
                return 0.205f;
            case "en_ES":
                return 0.205f;
            case "gl_ES":
                return 0.205f;
            case "es_ES":
                return 0.205f;
            default:
                return 0.224f;
        }
    }

    void Start()
    {
        ProductInfoDownloaderJSON.instance.Initialize();

        MyDebug.Log("LaunchedFromNative = " + PlayerPrefs.GetString("LaunchedFromNative"));
        // The locale comes from the host plugin on every start, even when the language comes from
        // preferences.
        _locale = HostPluginInterface.instance.GetLocale();
        LanguageController.instance.LoadSystemLanguage = false;

        // Only the exact stored string "false" takes the language from preferences; any other
        // value, or none, uses the raw locale string as the language.
        if (PlayerPrefs.GetString("LaunchedFromNative") == "false")
        {
            _language = PlayerPrefs.GetString("Language");
        }
        else
        {
            _language = _locale;
        }

        MyDebug.Log("LANGUAGE ==============================" + _language);
        LanguageController.instance.LoadXml(_language);
        GUIController.instance.InitializeGUI();
        // A later launch skips the first-time flow, so its buttons are shown at once.
        if (!_firstTime)
        {
            EndFirstTime();
        }
    }

    private string MapLocaleToLanguage(string locale)
    {
        string result = null;
        // A missing locale logs an error and falls back to English rather than failing.
        if (_localeToLanguage.TryGetValue(locale, out result))
        {
            return result;
        }
        else
        {
            Debug.LogError("Can't find this language in the dictionary! Using fallback language");
            return "English";
        }
    }

    public void HamburgerToggle()
    {
        // The double negation may look weird, but it's in line with the way toggles work
        if (!GUIController.instance.GetGUIElement("Hamburger").GetComponent<Toggle>().isOn)
        {
            // Opening the menu shows the instructions page, selects its toggle and shows the grey
            // overlay; closing returns to LiveView whatever state came before.
            _currentFSM.SwitchState("Instructions");
            GUIController.instance.GetGUIElement("InstructionsButton").GetComponent<Toggle>().isOn = true;
            GUIController.instance.GetGUIElement("GreyTransparant").SetActive(true);
        }
        else
        {
            _currentFSM.SwitchState("LiveView");
        }
    }

    public void CreateMarkerModal()
    {
        // Button keys and actions pair by index: No switches to gyro viewing, Yes to marker
        // tracking, and each removes the alert before switching.
        AlertController.instance.CreateAlert("modal_PrintedCatalogue",
            new string[] { "modal_PrintedCatalogue_Button_No", "modal_PrintedCatalogue_Button_Yes" },
            new System.Action[] { delegate { AlertController.instance.RemoveAlert(); SetUsingMarker(false); },
                delegate { AlertController.instance.RemoveAlert(); SetUsingMarker(true); } });
    }

    // A frame after the camera is switched on, the camera rig starts again level at that height, as
    // SetUsingMarker(false) places it.
    public IEnumerator ResetTracking(float height)
    {
        yield return null;
        Camera.main.transform.parent.localPosition = new Vector3(0f, height, 0f);
        Camera.main.transform.parent.localRotation = Quaternion.identity;
    }

    // Undoes TutorialController.SetPhotoMode; the marker modal that follows sets the marker use.
    public IEnumerator GoToLiveFromTutorial()
    {
        // The tracking handler's pose is reset before the device tracker restarts, and the rig
        // reset to height 150 runs one frame later.
        RoomController.instance.ClearCurrentRoom();
        _trackingHandler.transform.localPosition = Vector3.zero;
        _trackingHandler.transform.localRotation = Quaternion.identity;
        CurrentMode = _usingMarker ? Mode.MarkerTracked : Mode.Gyro;
        Vuforia.TrackerManager.Instance.GetTracker<Vuforia.DeviceTracker>().Start();
        yield return StartCoroutine(ResetTracking(150f));
    }

    public void ReturnToCatalogue()
    {
        HostPluginInterface.instance.QuitPlugin();
    }

    public void OpenShop(string url)
    {
        Application.OpenURL(url);
    }

    public void SetFavoriteButton(string id)
    {
        // The button's on state mirrors whether the favourites list holds this id.
        _favoriteButton.ToggleButton(_favoriteMenu.IsFavorite(id));
    }

    // The tray's favourite button, once it has switched: on adds the shown product to the
    // favourites, off asks to remove it; the button then shows what the list holds.
    public void FavoriteButtonChanged()
    {
        // Needs an active container; its product id, not _activeProduct, picks the favourite.
        string id = _activeProductObjectContainer.ProductObject._productID;
        if (_favoriteButton.IsOn())
        {
            _favoriteMenu.AddFavorites(id);
        }
        else if (_favoriteMenu.IsFavorite(id))
        {
            _favoriteMenu.Favorites[id].Unfavorite(true);
        }
        SetFavoriteButton(id);
    }

    // Products without details (tutorial ones) leave the tray as it is.
    public void SetProductInfoTray(string id)
    {
        Product p;
        // A present key with a null value is treated like a missing one.
        if (_eac.ProductDictionary.TryGetValue(id, out p) && p != null)
        {
            _productInfoBehaviour.SetProduct(p);
        }
        SetFavoriteButton(id);
    }

    // A new container for the same product at that pose; the source stays as it is.
    public void SetActiveProduct(ProductObject po, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        _eac.PlaceProduct(new ProductObject { _productID = po._productID, Pos = position, Rot = rotation, Scale = scale });
    }

    public void SetUsingMarker(bool useMarker)
    {
        CurrentMode = useMarker ? Mode.MarkerTracked : Mode.Gyro;
        // Placed objects are removed only when the mode actually changes; calling again with the
        // same value keeps them but still restarts tracking and resets the camera.
        if (_usingMarker != useMarker)
        {
            ExternalAssetController.instance.RemoveObjects();
        }

        _usingMarker = useMarker;
        _scrollView.GetComponent<ScrollRectSnap>().IsUsingMarker();
        if (useMarker)
        {
            // In marker mode the object tracker is stopped, its extended tracking reset, and then
            // started again.
            Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>().Stop();
            Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>().ResetExtendedTracking();
            Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>().Start();

            GUIController.instance.GetGUIElement("CardboardHead").SetActive(false);
            GUIController.instance.GetGUIElement("CardboardController").SetActive(false);

            // The camera itself returns to its parent's origin; in gyro mode below, the parent is
            // moved instead.
            Camera.main.transform.localPosition = Vector3.zero;
            Camera.main.transform.localRotation = Quaternion.identity;

            // Both branches reposition placed objects after the camera change and report the
            // chosen mode to the host as a stats event.
            ExternalAssetController.instance.ReposeObject();

            string data = "{\"piyr_type\" : \"with_catalogue\", \"piyr_event\" : \"piyr_shown\"}";
            HostPluginInterface.instance.LogStats("piyr>start", data);
        }
        else
        {
            Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>().Stop();

            GUIController.instance.GetGUIElement("CardboardHead").SetActive(true);
            GUIController.instance.GetGUIElement("CardboardController").SetActive(true);

            // The rig starts level 150 units up, the same height GoToLiveFromTutorial restores
            // through ResetTracking.
            Camera.main.transform.parent.localPosition = new Vector3(0f, 150f, 0f);
            Camera.main.transform.parent.localRotation = Quaternion.identity;

            ExternalAssetController.instance.ReposeObject();

            string data = "{\"piyr_type\" : \"without_catalogue\", \"piyr_event\" : \"piyr_shown\"}";
            HostPluginInterface.instance.LogStats("piyr>start", data);
        }
    }

    public void EndFirstTime()
    {
        GUIController.instance.GetGUIElement("FAQButton").SetActive(true);
        GUIController.instance.GetGUIElement("UseCatalogueButton").SetActive(true);
        GUIController.instance.GetGUIElement("Hamburger").SetActive(true);
        GUIController.instance.GetGUIElement("Bottom Bar").SetActive(true);
        GUIController.instance.GetGUIElement("Center Buttons").GetComponent<LayoutGroupMover>().MoveOverSeconds();
        // Only the in-memory flag is cleared; the stored firstTime preference was already written
        // in Awake.
        _firstTime = false;
    }

    public void BottomBarFirstButtonAction(bool b)
    {
        // From SelectCategory this returns to LiveView; from SelectItem, LiveView or ItemInfo it
        // opens SelectCategory; any other state is left as it is.
        if (_currentFSM.getCurrentState() == _currentFSM.GetStateFromString("SelectCategory"))
        {
            _currentFSM.SwitchState("LiveView");
        }
        else if (_currentFSM.getCurrentState() == _currentFSM.GetStateFromString("SelectItem") ||
                 _currentFSM.getCurrentState() == _currentFSM.GetStateFromString("LiveView") ||
                 _currentFSM.getCurrentState() == _currentFSM.GetStateFromString("ItemInfo"))
        {
            _currentFSM.SwitchState("SelectCategory");
        }
    }

    public void BottomBarLastButtonAction() // ItemInfo menu
    {
        // From ItemInfo this returns to LiveView; from the three browsing states it asks the host
        // to show the active product's overlay, which needs an active product, then enters
        // ItemInfo.
        if (_currentFSM.getCurrentState() == _currentFSM.GetStateFromString("ItemInfo"))
        {
            _currentFSM.SwitchState("LiveView");
        }
        else if (_currentFSM.getCurrentState() == _currentFSM.GetStateFromString("LiveView") ||
                 _currentFSM.getCurrentState() == _currentFSM.GetStateFromString("SelectCategory") ||
                 _currentFSM.getCurrentState() == _currentFSM.GetStateFromString("SelectItem"))
        {
            HostPluginInterface.instance.ShowProductOverlay(_activeProduct.Id.ToString());
            _currentFSM.SwitchState("ItemInfo");
        }
    }

    public void SetActiveProduct(Product p)
    {
        // A null product clears the selection without loading anything.
        _activeProduct = p;

        //Load asset as soon as we select product
        if (_activeProduct != null)
            _eac.LoadBundle(p);
    }

    public void Home()
    {
        // As in Start, only the stored string "false" keeps the app in its own scene; otherwise
        // the host plugin is closed.
        if (PlayerPrefs.GetString("LaunchedFromNative") == "false")
        {
            SceneManager.LoadScene("NorvanixTestScene");
        }
        else
        {
            HostPluginInterface.instance.QuitPlugin();
        }
    }

    private void CreateLocaleToLanguageDictionary()
    {
        // Dictionary.Add throws on a repeated key, so each locale may appear only once; several
        // locales share one language name.
        _localeToLanguage.Add("en_AU", "English");
        _localeToLanguage.Add("en_AA", "English");
        _localeToLanguage.Add("de_AT", "German-Austria");
        _localeToLanguage.Add("nl_BE", "Dutch");
        _localeToLanguage.Add("fr_BE", "French");
        _localeToLanguage.Add("bg_BG", "Bulgarian");
        _localeToLanguage.Add("fr_CA", "French-Canada");
        _localeToLanguage.Add("en_CA", "English");
        _localeToLanguage.Add("zh_CN", "Chinese-simplified");
        _localeToLanguage.Add("hr_HR", "Croatian");
        _localeToLanguage.Add("en_CY", "English");
        _localeToLanguage.Add("el_CY", "Greek");
        _localeToLanguage.Add("cs_CZ", "Czech");
        _localeToLanguage.Add("da_DK", "Danish");
        _localeToLanguage.Add("es_DO", "Spanish-LatinAmerican");
        _localeToLanguage.Add("ar_EG", "Arabic");
        _localeToLanguage.Add("en_EG", "English");
        _localeToLanguage.Add("fi_FI", "Finnish");
        _localeToLanguage.Add("fr_FR", "French");
        _localeToLanguage.Add("de_DE", "German");
        _localeToLanguage.Add("el_GR", "Greek");
        _localeToLanguage.Add("zh_HK", "Chinese-traditional");
        _localeToLanguage.Add("en_HK", "English");
        _localeToLanguage.Add("hu_HU", "Hungarian");
        _localeToLanguage.Add("is_IS", "Icelandic");
        _localeToLanguage.Add("id_ID", "Indonesian");
        _localeToLanguage.Add("en_IE", "English");
        _localeToLanguage.Add("he_IL", "Hebrew");
        _localeToLanguage.Add("it_IT", "Italian");
        _localeToLanguage.Add("ja_JP", "Japanese");
        _localeToLanguage.Add("ar_JO", "Arabic");
        _localeToLanguage.Add("en_JO", "English");
        _localeToLanguage.Add("ar_KW", "Arabic");
        _localeToLanguage.Add("en_KW", "English");
        _localeToLanguage.Add("lt_LT", "Lithuanian");
        _localeToLanguage.Add("en_MY", "English");
        _localeToLanguage.Add("fr_MA", "French");
        _localeToLanguage.Add("ar_MA", "Arabic");
        _localeToLanguage.Add("nl_NL", "Dutch");
        _localeToLanguage.Add("no_NO", "Norwegian");
        _localeToLanguage.Add("pl_PL", "Polish");
        _localeToLanguage.Add("pt_PT", "Portuguese");
        _localeToLanguage.Add("ar_QA", "Arabic");
        _localeToLanguage.Add("en_QA", "English");
        _localeToLanguage.Add("ro_RO", "Romanian");
        _localeToLanguage.Add("ru_RU", "Russian");
        _localeToLanguage.Add("ar_SA", "Arabic");
        _localeToLanguage.Add("en_SA", "English");
        _localeToLanguage.Add("en_SG", "English");
        _localeToLanguage.Add("sk_SK", "Slovakian");
        _localeToLanguage.Add("ko_KR", "Korean");
        _localeToLanguage.Add("eu_ES", "Basque");
        _localeToLanguage.Add("ca_ES", "Catalan");
        _localeToLanguage.Add("en_ES", "English");
        _localeToLanguage.Add("gl_ES", "Galician");
        _localeToLanguage.Add("es_ES", "Spanish");
        _localeToLanguage.Add("es_SP", "Spanish");
        _localeToLanguage.Add("es_CE", "Spanish");
        _localeToLanguage.Add("fi_SE", "Finnish");
        _localeToLanguage.Add("sv_SE", "Swedish");
        _localeToLanguage.Add("fr_CH", "French-Switzerland");
        _localeToLanguage.Add("de_CH", "German-Switzerland");
        _localeToLanguage.Add("it_CH", "Italian-Switzerland");
        _localeToLanguage.Add("zh_TW", "Chinese-traditional");
        _localeToLanguage.Add("en_TH", "English");
        _localeToLanguage.Add("th_TH", "Thai");
        _localeToLanguage.Add("tr_TR", "Turkish");
        _localeToLanguage.Add("ar_AE", "Arabic");
        _localeToLanguage.Add("en_AE", "English");
        _localeToLanguage.Add("en_GB", "English");
        _localeToLanguage.Add("en_US", "English-American");
        _localeToLanguage.Add("es_US", "Spanish-LatinAmerican");
    }
}
