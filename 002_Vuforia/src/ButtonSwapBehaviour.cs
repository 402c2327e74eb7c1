/*
 * Makes a Button act as an on/off toggle by swapping its sprites. The image shows the active or
 * inactive sprite for the current state, while the highlighted and pressed states show the other
 * one as a preview. Toggling is ignored while the button is not interactable, and DisableButton
 * switches interactability.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSwapBehaviour :MonoBehaviour
{
    [SerializeField] private bool _isOn;
    [SerializeField] private Sprite _activeSprite;
    [SerializeField] private Sprite _inactiveSprite;
    [SerializeField] private Sprite _disabledSprite;

    private Button _button;

    // Use this for initialization
    void Start ()
	{
        _button = GetComponent<Button>();
        ToggleButton(_isOn);
    }

	public bool IsOn() {
		return _isOn;
	}

    public bool IsDisabled()
    {
        return !_button.IsInteractable();
    }

    public void DisableButton(bool disable)
    {
        _button.interactable = !disable;
    }

	public void ToggleButton()
	{
        if (!_button.IsInteractable())
        {
            return;
        }

        _isOn = !_isOn;
		ToggleButton(_isOn);
	}

	public void ToggleButton(bool isOn)
	{
        // ToggleButton(bool) can be called before Start has cached the Button, as
        // ProductInfoBehaviour.SetProduct does, so the Button is fetched here on demand.
        if (_button == null){
            _button = GetComponent<Button>();
        }
			
        if (!_button.IsInteractable())
		{
			return;
		}

		_isOn = isOn;
		_button.image.sprite = _isOn ? _activeSprite : _inactiveSprite;
		SpriteState spriteState = new SpriteState();
		spriteState.highlightedSprite = _isOn ? _inactiveSprite : _activeSprite;
		spriteState.pressedSprite = _isOn ? _inactiveSprite : _activeSprite;
		spriteState.disabledSprite = _disabledSprite;
		_button.spriteState = spriteState;
	}
}
