/*
 * Keeps a name-keyed registry of the GUI objects set in the inspector, and lets other controllers
 * show, hide and look them up by name. Awake builds the registry, so GetGUIElement, Show and Hide
 * work only after it has run; Start then sizes the sliding menus to the portrait canvas.
 * InitializeGUI adds right-to-left layout to translated texts for Arabic or Hebrew language codes.
 * It also greys out the UseCatalogueNo button on devices without a gyroscope or below API level
 * 19, and sets which menus are visible at the start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Controls the GUI, keeps list of Graphical Objects and keeps control over which is active/inactive
/// </summary>
public class GUIController : MonoBehaviour
{
    /// <summary>
    /// The GUI gameObjects
    /// </summary>
    [SerializeField]
    private GameObject[] _menuGameObjects;

    /// <summary>
    /// A dictionary with all GUI objects
    /// </summary>
    private Dictionary<string, GameObject> _menuObjects;

    /// <summary>
    /// Right-to-left components added by InitializeGUI, which RecalculateRightToLeftTexts later
    /// runs again.
    /// </summary>
    private List<RightToLeftText> _rtlts;
    [SerializeField]
    private Text _faqText;

    #region Singleton Bullshit
    static GUIController _instance = null;

    public static GUIController instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("Only one instance of this class is allowed.");
        }
        _menuObjects = new Dictionary<string, GameObject>();
        _rtlts = new List<RightToLeftText>();

        // Add all gameobjects to the collection
        foreach (GameObject go in _menuGameObjects)
        {
            if (go == null)
            {
                continue;
            }

            // Add throws on a duplicate name, so each object in _menuGameObjects needs a unique
            // name; null entries are skipped.
            _menuObjects.Add(go.name, go);
        }
    }
    #endregion

    void Start()
    {
        MoveAfterRotate();
    }

    public void InitializeGUI()
    {
        // Temporary while the language system works like it does
        _faqText.text = _faqText.text.Replace('[', '<').Replace(']', '>');

        // Hardcoded check to see if the language is right-to-left or not
        if (PIYRController.instance.Language.Contains("ar_") || PIYRController.instance.Language.Contains("he_"))
        {
            // loop through the translated texts
            foreach (Text text in LanguageController.instance.TextComponents)
            {
                // check to see if the text gameobject scene corresponds to the current active scene
                if (text.gameObject.scene == SceneManager.GetActiveScene())
                {
                    // add the RightToLeftText component
                    RightToLeftText comp = text.gameObject.AddComponent<RightToLeftText>();
                    comp.OnAddComponent();
                    _rtlts.Add(comp);

                }
            }

        }

        if (!SystemInfo.supportsGyroscope)
        {
            GetGUIElement("UseCatalogueNo").GetComponent<Button>().interactable = false;
            Text[] texts = GetGUIElement("UseCatalogueNo").GetComponentsInChildren<Text>();
            foreach (Text text in texts)
            {
                // An alpha of 42/255, about 0.16, greys out the labels while keeping their color.
                text.color = new Color(text.color.r, text.color.g, text.color.b, 42.0f / 255.0f);
            }
        }

        MyDebug.Log(SystemInfo.operatingSystem);

        char[] stringSeparators = { '-' };
        // The OS string is split at '-', and the part after the first dash is split at spaces; its
        // first token is parsed as the API level, so a part such as "19 (...)" gives 19.
        var osParts = SystemInfo.operatingSystem.Split(stringSeparators);

        var apiLevelParts = osParts[1].Split(' ');
        MyDebug.Log(apiLevelParts[0] + "-------" + apiLevelParts[1]);

        // Levels below 19 get the same greyed-out catalogue button as devices without a gyroscope.
        if (int.Parse(apiLevelParts[0]) < 19)
        {
            GetGUIElement("UseCatalogueNo").GetComponent<Button>().interactable = false;
            Text[] texts = GetGUIElement("UseCatalogueNo").GetComponentsInChildren<Text>();
            foreach (Text text in texts)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, 42.0f / 255.0f);
            }
        }

        // Starting state: the bottom menu and bar are hidden; the top menu, top bar and grey
        // overlay are shown.
        GetGUIElement("Bottom Menu").SetActive(false);
        GetGUIElement("Bottom Bar").SetActive(false);
        GetGUIElement("Top Menu").SetActive(true);
        GetGUIElement("Top Bar").SetActive(true);
        GetGUIElement("GreyTransparant").SetActive(true);
    }

    /// <summary>
    /// Shows a GUI element
    /// </summary>
    public GameObject Show(string name)
    {
        MyDebug.Log("Show: " + name);

        // The indexer throws KeyNotFoundException for an unknown name, whereas GetGUIElement logs
        // and returns null.
        _menuObjects[name].SetActive(true);
        return _menuObjects[name];
    }

    /// <summary>
    /// Hides a GUI element
    /// </summary>
    public GameObject Hide(string name)
    {
        _menuObjects[name].SetActive(false);
        return _menuObjects[name];
    }

    /// <summary>
    /// Gets a GUI element
    /// </summary>
    public GameObject GetGUIElement(string name)
    {
        GameObject go = null;

        if (_menuObjects.TryGetValue(name, out go))
        {
            return go;
        }

        // Callers that chain GetComponent onto the result fail at that call when the name is
        // unknown.
        Debug.LogError("Dictionary does not contain GameObject " + name);
        return null;
    }

    public void RecalculateRightToLeftTexts2()
    {
        
    }

    /// <summary>
    /// Forces a canvas layout pass first, so multiline right-to-left texts in the active scene
    /// reflow against current sizes, then logs how long the work took.
    /// </summary>
    public void RecalculateRightToLeftTexts()
    {
        DateTime startTime = System.DateTime.Now;
        Canvas.ForceUpdateCanvases();
        foreach (RightToLeftText rtlt in _rtlts)
        {
            if (rtlt.gameObject.scene == SceneManager.GetActiveScene() && rtlt.IsMultiline)
            {
                rtlt.Execute();
            }
        }

        Debug.Log(DateTime.Now - startTime);
       
    }

    /// <summary>
    /// Sets the Mover end of the grey overlay and the top menu to the portrait canvas height, and
    /// the bottom menu's to zero. A closed overlay is snapped to that height, and an open bottom
    /// menu is pushed down by it. For a canvas height of 1920, the overlay offsets become (0,
    /// 1920).
    /// </summary>
    public void MoveAfterRotate()
    {
        var canvasPortrait = GetGUIElement("Canvas Portrait").GetComponent<RectTransform>();
        var blackscreen = GetGUIElement("GreyTransparant");
        blackscreen.GetComponent<Mover>().End = new Vector2(0, canvasPortrait.sizeDelta.y);
        var topMenu = GetGUIElement("Top Menu");
        topMenu.GetComponent<Mover>().End = new Vector2(0, canvasPortrait.sizeDelta.y);

        if (!blackscreen.GetComponent<Mover>().Open)
        {
            blackscreen.GetComponent<RectTransform>().offsetMax = new Vector2(0, canvasPortrait.sizeDelta.y);
            blackscreen.GetComponent<RectTransform>().offsetMin = new Vector2(0, canvasPortrait.sizeDelta.y);
        }

        var topMenuPosition = topMenu.GetComponent<RectTransform>().position;
        topMenuPosition = new Vector3(canvasPortrait.sizeDelta.y, topMenuPosition.y, topMenuPosition.z);

        var bottomMenu = GetGUIElement("Transparant Bottom");
        bottomMenu.GetComponent<Mover>().End = new Vector2(0, 0);
        if (bottomMenu.GetComponent<Mover>().Open)
        {
            bottomMenu.GetComponent<RectTransform>().offsetMax = new Vector2(0, -canvasPortrait.sizeDelta.y);
            bottomMenu.GetComponent<RectTransform>().offsetMin = new Vector2(0, -canvasPortrait.sizeDelta.y);
        }
    }
}
