using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Translations of a locale; a scene Text whose GameObject is named like a key gets that text.
/// </summary>
public class LanguageController : MonoBehaviour
{
    const string _fallbackLocale = "en_GB";

    [SerializeField]
    private bool _loadSystemLanguage = true;
    public bool LoadSystemLanguage
    {
        get { return _loadSystemLanguage; }
        set { _loadSystemLanguage = value; }
    }

    private Dictionary<string, string> _translations = new Dictionary<string, string>();

    // Every translated Text of the scene; several may share a key.
    private List<Text> _textComponents = new List<Text>();
    public List<Text> TextComponents
    {
        get { return _textComponents; }
    }

    private Dictionary<string, string> _unusedTextComponents = new Dictionary<string, string>();
    public Dictionary<string, string> UnusedTextComponents
    {
        get { return _unusedTextComponents; }
    }

    private static LanguageController _instance = null;
    public static LanguageController instance
    {
        get { return _instance; }
    }
    public static LanguageController Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            MyDebug.LogError("Only one instance of this class is allowed.");
        }
    }

    void Start()
    {
        // PIYRController switches this off in its Start and loads the locale it chose instead.
        if (_loadSystemLanguage)
        {
            LoadXml(CultureInfo.CurrentUICulture.Name.Replace('-', '_'));
        }
    }

    // A locale without a language file (StreamingAssets/Languages/<locale>.xml) gets the en_GB texts.
    public void LoadXml(string locale)
    {
        string xml = ReadLanguageFile(locale);
        if (xml == null)
        {
            MyDebug.LogWarning("No language file for '" + locale + "', using " + _fallbackLocale);
            xml = ReadLanguageFile(_fallbackLocale);
            if (xml == null)
            {
                MyDebug.LogError("No language file for " + _fallbackLocale);
                return;
            }
        }

        _translations.Clear();
        _textComponents.Clear();
        _unusedTextComponents.Clear();

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName("Text"))
        {
            _translations[element.GetAttribute("key")] = element.InnerText;
            _unusedTextComponents[element.GetAttribute("key")] = element.InnerText;
        }

        // Inactive menus are translated too, so they are right when they open.
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            foreach (Text text in root.GetComponentsInChildren<Text>(true))
            {
                string translation;
                if (_translations.TryGetValue(text.name, out translation))
                {
                    text.text = translation;
                    _textComponents.Add(text);
                    _unusedTextComponents.Remove(text.name);
                }
            }
        }
        MyDebug.Log("Language " + locale + ": " + _textComponents.Count + " texts");
    }

    // The translations downloaded from the catalogue service (WebAPI.LanguageInformation); they
    // answer as the language file's do.
    public void AddTranslations(LanguagesApi translations)
    {
        foreach (LanguageApi t in translations.data)
        {
            _translations[t.key] = t.value;
            _unusedTextComponents[t.key] = t.value;
        }
    }

    public string GetTranslation(string key)
    {
        string translation;
        if (_translations.TryGetValue(key, out translation))
        {
            return translation;
        }
        return string.Empty;
    }

    // WWW, as StreamingAssets on Android are inside the package; it busy-waits, as the GUI is
    // initialized right after loading.
    private string ReadLanguageFile(string locale)
    {
        WWW www = new WWW(Path.Combine(Application.streamingAssetsPath, "Languages", locale + ".xml"));
        while (!www.isDone)
        {
        }
        if (!string.IsNullOrEmpty(www.error) || string.IsNullOrEmpty(www.text))
        {
            return null;
        }
        return www.text;
    }
}
