/*
 * Runs the new-features walkthrough: it highlights the icon of the current page, reveals the play
 * button once the last page is reached, and on completion hides itself, sets the done flag and
 * advances the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewFeaturesBehaviour : MonoBehaviour
{

    [SerializeField] private Image[] _icons;
    [SerializeField] private Color _activeColor;
    [SerializeField] private Color _inactiveColor;
    [SerializeField] private GameObject _playButton;

    public void ChangeIcons(int index)
    {
        for (int i = 0; i < _icons.Length; i++)
        {
            _icons[i].color = (i == index) ? _activeColor : _inactiveColor;
        }

        // Once shown, the play button is never hidden again, even when going back to earlier
        // pages.
        if (!_playButton.activeSelf && (index == _icons.Length - 1))
        {
            _playButton.SetActive(true);
        }
    }

    public void CompleteNewFeatures()
    {
        gameObject.SetActive(false);
        PIYRController.instance.DoneNewFeatures = true;
        TutorialController.instance.NextPhase();
    }

}
