/*
 * Scene controller for the room view. Awake works out from PlayerPrefs whether this is the first
 * run and tells the host plugin that loading has finished. Start picks a room name from the host
 * locale and asks the ExternalAssetController to load it. It also sets the starting state of the
 * hamburger menu and picks the gyro or non-gyro instruction image. Update moves the two on-screen
 * stick sprites by the MoveController's current offsets. Home either returns to a test scene or
 * quits back to the host.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WIYRController : MonoBehaviour
{
    private const string PREF_FirstTimeWITR = "firstTimeWITR";

    [SerializeField]
    private MoveController _mc;
    [SerializeField]
    private ExternalAssetController _eac;
    [SerializeField]
    private GameObject _animationButtonPrefab;
    [SerializeField]
    private bool _firstTimeWITR = true;
    [SerializeField]
    private Toggle _hamburgerToggle;

    [SerializeField]
    private RectTransform _leftStickSprite;
    [SerializeField]
    private RectTransform _rightStickSprite;
    [SerializeField]
    private float _stickOffsetMultiplier = 1f;
    private Vector2 leftStickBaseOffset;
    private Vector2 rightStickBaseOffset;

    [SerializeField]
    private GameObject _instructionImage;
    [SerializeField]
    private Sprite _imageWithGyro;
    [SerializeField]
    private Sprite _imageWithoutGyro;

    public bool FirstTimeWITR { get { return _firstTimeWITR; } }
    public GameObject AnimationButtonPrefab { get { return _animationButtonPrefab; } }


    void Awake()
    {
        // Determines whether to show help on peforming moves (showing red buttons)
        if (PlayerPrefs.HasKey(PREF_FirstTimeWITR))
        {
            EndFirstTime();
        }
        // Only the key's presence is checked, never its value, and it is written after the check,
        // so just the first launch on a device keeps the first-time help on.
        PlayerPrefs.SetString(PREF_FirstTimeWITR, "False");
        HostPluginInterface.instance.PluginLoadCompleted();
    }

    public void EndFirstTime()
    {
        _firstTimeWITR = false;
    }

    public void RevealRoom()
    {
        _mc.Interactable = true;
    }

    void Start()
    {
        ObjectAnimationController.CurveType = ObjectAnimationController.AnimationCurveType.Sine;
        if (_eac != null)
        {
            Room room = new Room();
            string[] NALocale = { "en_US", "es_US", "fr_CA", "en_CA" };
            // For example, "fr_CA" selects "100000002" and "en_GB" selects "100000001"; only Name
            // is set on the room passed to LoadBundle.
            if (Array.IndexOf(NALocale, HostPluginInterface.instance.GetLocale()) >= 0)
            {
                room.Name = "100000002";
            }
            else
            {
                room.Name = "100000001";
            }
            _eac.LoadBundle(room);
        }

        if (_leftStickSprite != null)
        {
            // The resting positions are captured once, so that Update places each stick relative
            // to its rest position and the offsets do not accumulate.
            leftStickBaseOffset = _leftStickSprite.transform.localPosition;
        }
        if (_rightStickSprite != null)
        {
            rightStickBaseOffset = _rightStickSprite.transform.localPosition;
        }

        if (!FirstTimeWITR)
        {
            // Returning users start with the menu closed, and first-time users start with it open.
            _hamburgerToggle.isOn = false;
        } else
        {
            // Yes, these two lines do matter, and toggle twice.

            // A little cheaty... need to force the hamburger menu button render state to toggle.
            _hamburgerToggle.isOn = false;
            _hamburgerToggle.isOn = true;
        }

        if(SystemInfo.supportsGyroscope)
        {
            _instructionImage.GetComponent<Image>().sprite = _imageWithGyro;
        }
        else
        {
            _instructionImage.GetComponent<Image>().sprite = _imageWithoutGyro;
        }
    }

    void Update()
    {
        // Example: TranslationOffset (0.5, 0), width 100 and multiplier 1 put the stick 50 units
        // right of its base. The Vector2 result sets localPosition.z to 0.
        if (_leftStickSprite != null) _leftStickSprite.transform.localPosition = leftStickBaseOffset + _mc.TranslationOffset * _leftStickSprite.rect.width * _stickOffsetMultiplier;
        if (_rightStickSprite != null) _rightStickSprite.transform.localPosition = rightStickBaseOffset + _mc.RotationOffset * _rightStickSprite.rect.width * _stickOffsetMultiplier;
    }

    public void Home()
    {
        string launchedFromNative = PlayerPrefs.GetString("LaunchedFromNative");
        // Only the exact string "false" loads the test scene; a missing key reads as "" and quits
        // the plugin.
        if (launchedFromNative == "false")
        {
            SceneManager.LoadScene("NorvanixTestScene");
        }
        else
        {
            HostPluginInterface.instance.QuitPlugin();
        }
    }
}
