/*
 * Drives the onboarding tutorial as a phase machine over TutorialPhase. NextPhase steps the enum
 * by one, locks every listed button and sets up the new step: alerts, hand and ripple hints, drag
 * and rotate permissions on the ObjectManipulationController, the allowed category and a stats
 * event. Update shows or hides the hints each frame from touches and the current selection.
 * Placements (PlaceModel), a TutorialObjectContainer reaching its target, and alert buttons
 * (CloseModal) all call back into NextPhase. The first placed product is kept in _addProductToc
 * and the second in _addSecondProductToc for the later steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    private static TutorialController _instance = null;
    public static TutorialController instance
    {
        get { return _instance; }
    }

    [SerializeField] private ObjectManipulationController _omc;
    /// <summary>
    /// These buttons are locked at every phase change and unlocked together at Complete, and
    /// SetButton finds them by GameObject name through _buttonDictonary.
    /// </summary>
    [SerializeField] private Button[] _buttons;
    private Dictionary<string, Button> _buttonDictonary;
    [SerializeField] private GameObject _skipButton;
    /// <summary>
    /// Current step. NextPhase increments it, so the order of the TutorialPhase members is the
    /// order of the tutorial.
    /// </summary>
    [SerializeField] private TutorialPhase _phase = TutorialPhase.Start;
    /// <summary>
    /// Seconds spent in EndDelay before it advances on its own.
    /// </summary>
    [SerializeField] private float _delayTime = 2f;

    //hand and hud
    [SerializeField] private GameObject _selectHand;
    [SerializeField] private GameObject _moveHand;
    [SerializeField] private GameObject _rotateHand;
    /// <summary>
    /// Anchored positions for the select hand, used when the first or the second product must be
    /// selected.
    /// </summary>
    [SerializeField] private Vector3 _oneSelectPosition;
    [SerializeField] private Vector3 _twoSelectPosition;
    [SerializeField] private GameObject _addRipple;
    [SerializeField] private GameObject _swapRipple;
    [SerializeField] private GameObject _crosshair;

    //categories and products
    [SerializeField] private CategoryMenu _categoryMenu;
    /// <summary>
    /// All three steps use category index 8, so CategoryMenu keeps only its ninth item clickable,
    /// and with fewer than nine categories none stays enabled.
    /// </summary>
    private const int _addProdcutCategory = 8;
    private const int _addSecondProdcutCategory = 8;
    private const int _swapProdcutCategory = 8;
    [SerializeField] private ProductMenu _productMenu;
    [SerializeField] private GameObject _addProductPrefab;
    [SerializeField] private GameObject _addSecondProductPrefab;
    [SerializeField] private GameObject _swapProductPrefab;
    /// <summary>
    /// Containers of the placed products. The first is replaced by the swapped product in
    /// SwapProduct.
    /// </summary>
    private TutorialObjectContainer _addProductToc;
    private TutorialObjectContainer _addSecondProductToc;
    /// <summary>
    /// Local positions and rotations the products must reach, read through GetTarget. The move
    /// targets also place the crosshair.
    /// </summary>
    [SerializeField] private Vector3 _moveProductTarget;
    [SerializeField] private Vector3 _rotateProductTarget;
    [SerializeField] private Vector3 _moveSecondProductTarget;
    [SerializeField] private Vector3 _rotateSecondProductTarget;

    [SerializeField] private Texture2D _background;
    [SerializeField] private Canvas _bg;
    
    /// <summary>
    /// Time accumulated in EndDelay. It is reset when the Start phase begins.
    /// </summary>
    private float _delayProgress;

    public TutorialPhase CurrentPhase { get { return _phase; } }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("Only one instance of this class is allowed.");
        }

        _buttonDictonary = new Dictionary<string, Button>();
        foreach(Button b in _buttons)
        {
            // With duplicate button names the first one wins, and SetButton only reaches that
            // first button; an unassigned slot is skipped, as in the other loops.
            if (b == null || _buttonDictonary.ContainsKey(b.name)) continue;
            _buttonDictonary.Add(b.name, b);
        }
    }

    /// <summary>
    /// Switches from live tracking to a fixed scene. It clears the room, stops device and object
    /// tracking, shows the background canvas, puts the camera rig at height 150 with no rotation,
    /// and sets the tracking handler to local (0, -150, 0) with no rotation.
    /// </summary>
    public void SetPhotoMode()
    {
        PIYRController.instance.CurrentMode = PIYRController.Mode.Photo;
        RoomController.instance.ClearCurrentRoom();

        //also disable tracking
        Vuforia.DeviceTracker deviceTracker = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.DeviceTracker>();
        if(deviceTracker != null) deviceTracker.Stop();
        Vuforia.ObjectTracker objectTracker = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>(); // get the tracker that handles object tracking
        objectTracker.Stop();

        _bg.gameObject.SetActive(true);
        Camera.main.transform.parent.position = new Vector3(0, 150, 0);
        Camera.main.transform.parent.rotation = Quaternion.identity;
        Camera.main.transform.localScale = Vector3.one;
        // For the device model or name strings matched below, three spellings each, the background
        // image is flipped vertically with a y scale of -1.
        if (SystemInfo.deviceModel.ToLower().Contains("nexus5x")
            || SystemInfo.deviceModel.ToLower().Contains("nexus 5x")
            || SystemInfo.deviceModel.ToLower().Contains("nexus_5x")
            || SystemInfo.deviceName.ToLower().Contains("nexus5x")
            || SystemInfo.deviceName.ToLower().Contains("nexus 5x")
            || SystemInfo.deviceName.ToLower().Contains("nexus_5x"))
        {
            _bg.GetComponentInChildren<Image>().transform.localScale = new Vector3(1f, -1f, 1f);
        }

        PIYRController.instance.TrackingHandler.transform.localPosition = new Vector3(0, -150, 0);
        PIYRController.instance.TrackingHandler.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Hides the background canvas and leaves the return to live view to PIYRController's
    /// coroutine.
    /// </summary>
    public void ExitPhotoMode()
    {
        _bg.gameObject.SetActive(false);
        StartCoroutine(PIYRController.instance.GoToLiveFromTutorial());
    }

    private void Update()
    {
        if (!IsTutorial()) return;

        switch (_phase)
        {
            case TutorialPhase.MoveProduct:
            case TutorialPhase.MoveSecondProduct:
                // The move hint hides while exactly one finger touches the screen and shows again
                // with zero, two or more touches.
                _moveHand.SetActive(Input.touchCount != 1);
                break;
            case TutorialPhase.RotateProduct:
                // If the first product is not the selected one, the rotate hint gives way to the
                // select hand at the first selection position. Once it is selected, the rotate
                // hint shows except while two fingers touch.
                if (PIYRController.instance.ActiveProductObjectContainer == null || PIYRController.instance.ActiveProductObjectContainer.Product.Id != _addProductToc.Product.Id)
                {
                    _rotateHand.SetActive(false);
                    _selectHand.SetActive(true);
                    _selectHand.GetComponent<RectTransform>().anchoredPosition = _oneSelectPosition;
                }
                else
                {
                    _rotateHand.SetActive(Input.touchCount != 2);
                    _selectHand.SetActive(false);
                }
                break;
            case TutorialPhase.RotateSecondProduct:
                // The same rule applies to the second product, using the second selection
                // position.
                if (PIYRController.instance.ActiveProductObjectContainer == null || PIYRController.instance.ActiveProductObjectContainer.Product.Id != _addSecondProductToc.Product.Id)
                {
                    _rotateHand.SetActive(false);
                    _selectHand.SetActive(true);
                    _selectHand.GetComponent<RectTransform>().anchoredPosition = _twoSelectPosition;
                }
                else
                {
                    _rotateHand.SetActive(Input.touchCount != 2);
                    _selectHand.SetActive(false);
                }
                break;
            case TutorialPhase.SwapProduct:
                // While the first product is not selected, its swapping is switched off and the
                // select hand shows. Once it is selected, the swap ripple shows until
                // EnableSwapping becomes true.
                if (PIYRController.instance.ActiveProductObjectContainer == null || PIYRController.instance.ActiveProductObjectContainer.Product.Id != _addProductToc.Product.Id)
                {
                    _selectHand.SetActive(true);
                    _addProductToc.EnableSwapping = false;
                }
                else
                {
                    _selectHand.SetActive(false);
                    _swapRipple.SetActive(!_addProductToc.EnableSwapping);
                }
                break;
            case TutorialPhase.EndDelay:
                // With the default of 2 seconds at 60 fps, this advances after about 120 frames.
                // The sum is only reset in the Start phase.
                _delayProgress += Time.deltaTime;
                if (_delayProgress > _delayTime) NextPhase();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Update does nothing outside these phases.
    /// </summary>
    public bool IsTutorial()
    {
        return _phase != TutorialPhase.None && _phase != TutorialPhase.Complete;
    }

    /// <summary>
    /// Sets the phase to None and steps once, so the tutorial restarts from the member after None.
    /// </summary>
    public void RestartTutorial()
    {
        _phase = TutorialPhase.None;
        NextPhase();
    }

    /// <summary>
    /// Hides every hint, jumps to EndModal and steps once past it, then logs a skip event with a
    /// tutorial value of -1.
    /// </summary>
    public void SkipTutorial()
    {
        _crosshair.SetActive(false);
        _moveHand.SetActive(false);
        _rotateHand.SetActive(false);
        _selectHand.SetActive(false);
        _addRipple.SetActive(false);
        _swapRipple.SetActive(false);

        _phase = TutorialPhase.EndModal;
        NextPhase();

        //Stats
        string description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"-1\"}";
        HostPluginInterface.instance.LogStats("link", "piyr", description);
    }

    public void NextPhase()
    {
        // Complete is final, so further calls change nothing.
        if (_phase == TutorialPhase.Complete) return;

        // Relies on the enum order. Every button is locked first, and each case unlocks only what
        // its step needs.
        _phase++;
        foreach (Button b in _buttons)
        {
            if (b != null) b.interactable = false;
        }

        string alertMessage;
        string description = string.Empty;
        switch (_phase)
        {
            case TutorialPhase.Start:
                // The message is already translated here, so CreateAlert gets false and uses it as
                // given. Its OK button calls CloseModal, which removes this alert and advances.
                alertMessage = "<b>" + LanguageController.Instance.GetTranslation("modal_onboarding_start_title") + "</b>\r\n\r\n";
                alertMessage += LanguageController.Instance.GetTranslation("modal_onboarding_start_message");
                AlertController.instance.CreateAlert(alertMessage,
                    new string[] { "modal_OK" },
                    new System.Action[] { CloseModal },
                    false);

                _skipButton.SetActive(true);
                _delayProgress = 0f;

                _crosshair.SetActive(false);
                _moveHand.SetActive(false);
                _rotateHand.SetActive(false);
                _selectHand.SetActive(false);
                _addRipple.SetActive(false);
                _swapRipple.SetActive(false);
                // Dragging and rotating stay off until the move and rotate steps enable them.
                _omc.Draggable = false;
                _omc.Rotatable = false;

                // Each step logs a tap event whose piyr_tutorial value is its step number, from 1
                // to 10, with -1 for a skip.
                description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"1\"}";
                HostPluginInterface.instance.LogStats("link", "piyr", description);

                break;
            case TutorialPhase.AddProduct:
                SetButton("Add Button", true);

                _addRipple.SetActive(true);
                // The first placement step also switches to photo mode, so the product steps run
                // without tracking, and it limits the categories to the tutorial one.
                SetPhotoMode();
                _categoryMenu.SetTutorial(_addProdcutCategory);

                description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"2\"}";
                HostPluginInterface.instance.LogStats("link", "piyr", description);
                break;
            case TutorialPhase.MoveProduct:
                _crosshair.SetActive(true);
                _crosshair.transform.localPosition = _moveProductTarget;
                _addRipple.SetActive(false);
                // Dragging is enabled only now. TutorialObjectContainer advances once the product
                // is within 1 unit of the move target.
                _omc.Draggable = true;

                description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"3\"}";
                HostPluginInterface.instance.LogStats("link", "piyr", description);
                break;
            case TutorialPhase.RotateProduct:
                _crosshair.SetActive(false);
                _selectHand.GetComponent<RectTransform>().anchoredPosition = _oneSelectPosition;
                _moveHand.SetActive(false);
                // Rotation replaces dragging, and the step ends once the product's yaw is within
                // 36 degrees of its target.
                _omc.Draggable = false;
                _omc.Rotatable = true;

                description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"4\"}";
                HostPluginInterface.instance.LogStats("link", "piyr", description);
                break;
            case TutorialPhase.AddSecondProduct:
                SetButton("Add Button", true);

                _addRipple.SetActive(true);
                _rotateHand.SetActive(false);
                _omc.Rotatable = false;
                // The first product becomes unselectable and the selection is cleared, so it can't
                // be picked while the second product is handled.
                _addProductToc.Selectable(false);
                PIYRController.instance.ActiveProductObjectContainer = null;
                _categoryMenu.SetTutorial(_addSecondProdcutCategory);

                description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"5\"}";
                HostPluginInterface.instance.LogStats("link", "piyr", description);
                break;
            case TutorialPhase.MoveSecondProduct:
                _crosshair.SetActive(true);
                _crosshair.transform.localPosition = _moveSecondProductTarget;
                _addRipple.SetActive(false);
                _omc.Draggable = true;

                description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"6\"}";
                HostPluginInterface.instance.LogStats("link", "piyr", description);
                break;
            case TutorialPhase.RotateSecondProduct:
                _crosshair.SetActive(false);
                _selectHand.GetComponent<RectTransform>().anchoredPosition = _twoSelectPosition;
                _moveHand.SetActive(false);
                _omc.Draggable = false;
                _omc.Rotatable = true;

                description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"7\"}";
                HostPluginInterface.instance.LogStats("link", "piyr", description);
                break;
            case TutorialPhase.SwapProduct:
                
                // Only the swap button is unlocked. The first product becomes selectable again and
                // is made active, the second does not, and categories are limited to the swap
                // category.
                SetButton("Swap_button", true);

                _rotateHand.SetActive(false);
                _selectHand.GetComponent<RectTransform>().anchoredPosition = _oneSelectPosition;
                _omc.Rotatable = false;
                _addProductToc.Selectable(true);
                _addSecondProductToc.Selectable(false);
                PIYRController.instance.ActiveProductObjectContainer = _addProductToc;
                _categoryMenu.SetTutorial(_swapProdcutCategory);

                description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"8\"}";
                HostPluginInterface.instance.LogStats("link", "piyr", description);
                break;
            case TutorialPhase.EndModal:
                _swapRipple.SetActive(false);
                // Its button also calls CloseModal, so closing the end alert advances to the next
                // phase.
                alertMessage = "<b>" + LanguageController.Instance.GetTranslation("modal_Tutorial_Title") + "</b>\r\n\r\n";
                alertMessage += LanguageController.Instance.GetTranslation("modal_Tutorial_Text");
                AlertController.instance.CreateAlert(alertMessage,
                    new string[] { "modal_Tutorial_Button" },
                    new System.Action[] { CloseModal },
                    false);

                description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"9\"}";
                HostPluginInterface.instance.LogStats("link", "piyr", description);
                break;
            case TutorialPhase.Complete:
                // Unlocks every listed button and category item, clears the selection, marks the
                // tutorial done, restores drag and rotate, hides the skip button, returns to live
                // view and shows the marker modal.
                foreach (Button b in _buttons)
                {
                    if (b != null) b.interactable = true;
                }

                _categoryMenu.ResetTutorial();
                PIYRController.instance.ActiveProductObjectContainer = null;
                PIYRController.instance.DoneTutorial = true;
                _omc.Draggable = true;
                _omc.Rotatable = true;
                _skipButton.SetActive(false);

                ExitPhotoMode();

                PIYRController.instance.CreateMarkerModal();

                description = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"piyr_tutorial\": \"10\"}";
                HostPluginInterface.instance.LogStats("link", "piyr", description);
                break;
            default:
                
                break;
        }
    }

    /// <summary>
    /// Shared alert button action. It removes the front alert and then advances, so each alert it
    /// closes moves the tutorial one step.
    /// </summary>
    private void CloseModal()
    {
        AlertController.instance.RemoveAlert();
        NextPhase();
    }

    /// <summary>
    /// Returns the prefab for the current placement step (add, add second or swap), or null outside
    /// those steps.
    /// </summary>
    public GameObject GetActiveProduct()
    {
        switch (_phase)
        {
            case TutorialPhase.AddProduct:
                return _addProductPrefab;
            case TutorialPhase.AddSecondProduct:
                return _addSecondProductPrefab;
            case TutorialPhase.SwapProduct:
                return _swapProductPrefab;
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns the category index for the current placement step, or 0 outside those steps.
    /// </summary>
    public int GetActiveCategory()
    {
        switch (_phase)
        {
            case TutorialPhase.AddProduct:
                return _addProdcutCategory;
            case TutorialPhase.AddSecondProduct:
                return _addSecondProdcutCategory;
            case TutorialPhase.SwapProduct:
                return _swapProdcutCategory;
            default:
                return 0;
        }
    }

    /// <summary>
    /// In the two add steps, a new container is created at the given pose and stored. The swap step
    /// uses the productId-only overload, and its result replaces the first product. The method
    /// advances the phase in every case.
    /// </summary>
    public void PlaceModel(Vector3 position, Vector3 rotation, string productId)
    {
        switch (_phase)
        {
            case TutorialPhase.AddProduct:
                _addProductToc = ExternalAssetController.instance.ProductSelectedFromTutorial(position, rotation, productId);
                break;
            case TutorialPhase.AddSecondProduct:
                _addSecondProductToc = ExternalAssetController.instance.ProductSelectedFromTutorial(position, rotation, productId);
                break;
            case TutorialPhase.SwapProduct:
                _addProductToc = ExternalAssetController.instance.ProductSelectedFromTutorial(productId);
                break;
        }
        NextPhase();
    }

    public void SwapModel()
    {
    }

    /// <summary>
    /// Returns the target for the current move or rotate step, and Vector3.zero otherwise, which
    /// TutorialObjectContainer also treats as no cached target.
    /// </summary>
    public Vector3 GetTarget()
    {
        switch (_phase)
        {
            case TutorialPhase.MoveProduct:
                return _moveProductTarget;
            case TutorialPhase.RotateProduct:
                return _rotateProductTarget;
            case TutorialPhase.MoveSecondProduct:
                return _moveSecondProductTarget;
            case TutorialPhase.RotateSecondProduct:
                return _rotateSecondProductTarget;
            default:
                return Vector3.zero;
        }
    }

    private void SetButton(string name, bool interactable)
    {
        // Unknown names and unassigned buttons are ignored.
        if (_buttonDictonary.ContainsKey(name) && _buttonDictonary[name] != null)
        {
            _buttonDictonary[name].interactable = interactable;
        }
    }
}
