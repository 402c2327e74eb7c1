using UnityEngine;

/// <summary>
/// A menu state, named by its GameObject: entering shows its GUI elements, leaving hides them.
/// </summary>
public class State : MonoBehaviour
{
    // Names of GUIController elements.
    [SerializeField]
    private string[] _guiElements = new string[0];

    public void Enter()
    {
        foreach (string element in _guiElements)
        {
            GUIController.instance.Show(element);
        }
    }

    public void Exit()
    {
        foreach (string element in _guiElements)
        {
            GUIController.instance.Hide(element);
        }
    }
}
