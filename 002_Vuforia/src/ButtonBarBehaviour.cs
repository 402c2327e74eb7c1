/*
 * Positions a row of UI buttons across the screen once, at Start, and keeps each button's height.
 * The first and last buttons are inset by _outerButtonsOffset of the screen width, and the rest
 * are spaced evenly between them.
 */
using UnityEngine;

public class ButtonBarBehaviour : MonoBehaviour {

	[SerializeField] private RectTransform[] _buttons;
	[SerializeField] private float _outerButtonsOffset = 0.05f;

	// Use this for initialization
	private void Start() {
		if (_buttons.Length > 0) {
			float outerButtonsOffsetX = Screen.width * _outerButtonsOffset;
			_buttons [0].position = new Vector2 (outerButtonsOffsetX, _buttons[0].position.y);
		}

		if (_buttons.Length > 1) {
			float outerButtonsOffsetX = Screen.width * (1-_outerButtonsOffset);
			_buttons [_buttons.Length - 1].position = new Vector2 (outerButtonsOffsetX, _buttons[_buttons.Length- 1].position.y);
		}

		if (_buttons.Length > 2) {

			// Spreads the inner buttons evenly between the two outer insets.
			float innerButtonsOffsetX = Screen.width * (1 - 2 * _outerButtonsOffset) / (_buttons.Length - 1);

			for (int i = 1; i < _buttons.Length - 1; i++) {
				// Example: with width 1000, offset 0.05 and five buttons, the outer buttons sit at
				// 50 and 950 and the inner ones at 275, 500 and 725.
				_buttons [i].position = new Vector2 (Screen.width * _outerButtonsOffset + innerButtonsOffsetX * i, _buttons [i].position.y);
			}
		}
    }
}
