/*
 * Shows translated alert modals one at a time from a queue, behind a shared background.
 * CreateAlert translates the message and the button keys, builds an AlertBehaviour from the prefab
 * and appends it, hidden if another alert is already showing. RemoveAlert destroys the front alert
 * and reveals the next one, hiding the background once the queue is empty. Callers reach it
 * through the static instance set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlertController : MonoBehaviour
{
    private static AlertController _instance = null;

    public static AlertController instance
    {
        get { return _instance; }
    }

    [SerializeField] private GameObject _modelPrefab;
    private List<GameObject> _alertModals = new List<GameObject>();
    [SerializeField] private GameObject _background;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // A second instance only logs this error, and instance keeps returning the first one.
            MyDebug.LogError("Only one instance of this class is allowed.");
        }
    }

    private void Start()
    {
        _background.SetActive(false);
    }

    public void CreateAlert(string translationName, string[] buttonTexts, System.Action[] buttonActions, bool getMessageTranslation = true)
    {
        _background.SetActive(true);
        string text = translationName;
        if (getMessageTranslation)
        {
            text = LanguageController.Instance.GetTranslation(translationName);
        }
        // When the translation comes back empty, the raw key is shown instead.
        if (string.IsNullOrEmpty(text))
        {
            MyDebug.LogWarning("There was not found any translation for: " + translationName);
            text = translationName;
        }
        for (int i = 0; i < buttonTexts.Length; i++)
        {
            string buttonMessage = LanguageController.Instance.GetTranslation(buttonTexts[i]);
            if (string.IsNullOrEmpty(buttonMessage))
            {
                MyDebug.LogWarning("There was not found any translation for: " + buttonTexts[i]);
            }
            else
            {
                // Button keys are overwritten in the caller's array, and a key with no translation
                // keeps its raw text.
                buttonTexts[i] = buttonMessage;
            }
        }

        // A count mismatch only logs a warning, and the alert is still built.
        if (buttonTexts.Length != buttonActions.Length || buttonTexts.Length == 0)
        {
            MyDebug.LogWarning("You should have at least one button and an equal amount of actions");
        }

        GameObject alert = Instantiate<GameObject>(_modelPrefab, this.transform);
        AlertBehaviour ab = alert.GetComponent<AlertBehaviour>();
        ab.Create(text, buttonTexts, buttonActions);

        // Only the front of the queue is visible, and later alerts wait hidden until RemoveAlert
        // reaches them.
        if (_alertModals.Count > 0) alert.SetActive(false);

        _alertModals.Add(alert);
    }

    public void RemoveAlert()
    {
        if (_alertModals.Count == 0) return;

        Destroy(_alertModals[0]);
        _alertModals.RemoveAt(0);

        if (_alertModals.Count > 0) _alertModals[0].SetActive(true);
        else _background.SetActive(false);
    }
}
