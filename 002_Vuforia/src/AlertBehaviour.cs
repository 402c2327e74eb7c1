/*
 * Fills an alert prefab with a message and up to three buttons, each wired to the action at the
 * same index. The instance keeps the action array, and each click handler invokes its own slot.
 * Closing the alert is left to those actions; TutorialController.CloseModal, for example, calls
 * AlertController.RemoveAlert.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlertBehaviour : MonoBehaviour
{
    [SerializeField] private GameObject _buttonPrefab;
    [SerializeField] private Transform _buttonParent;
    [SerializeField] private Text _messageText;

    Action[] _buttonActions;

    public void Create(string message, string[] buttonTexts, Action[] buttonActions)
    {
        _buttonActions = buttonActions;
        _messageText.text = message;
        for (int i = 0; i < buttonTexts.Length; i++)
        {
            // Texts past the third are dropped because only three click handlers exist, so five
            // texts still make three buttons.
            if (i >= 3)
            {
                break;
            }
            GameObject buttonObject = Instantiate<GameObject>(_buttonPrefab, _buttonParent);
            buttonObject.GetComponentInChildren<Text>().text = buttonTexts[i];
            switch (i)
            {
                case 0:
                    buttonObject.GetComponent<Button>().onClick.AddListener(delegate { OnButtonOneClicked(); });
                    break;
                case 1:
                    buttonObject.GetComponent<Button>().onClick.AddListener(delegate { OnButtonTwoClicked(); });
                    break;
                case 2:
                    buttonObject.GetComponent<Button>().onClick.AddListener(delegate { OnButtonThreeClicked(); });
                    break;
                default:
                    break;
            }
        }
    }

    public void OnButtonOneClicked()
    {
        // A null slot makes its button do nothing.
        if (_buttonActions[0] != null) _buttonActions[0]();
    }

    public void OnButtonTwoClicked()
    {
        if (_buttonActions[1] != null) _buttonActions[1]();
    }

    public void OnButtonThreeClicked()
    {
        if (_buttonActions[2] != null) _buttonActions[2]();
    }
}
