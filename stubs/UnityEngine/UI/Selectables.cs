// Stand-in for UnityEngine.UI's Selectable, Button, Toggle, ToggleGroup and InputField: events fire as a user's click or typing would.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, disabledSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public SpriteState spriteState;

        public Image image => targetGraphic as Image;
        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    // Turning on a toggle of the group turns the group's other enabled toggles off.
    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        static readonly List<Toggle> enabledToggles = new List<Toggle>();

        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool _isOn;

        // Invokes onValueChanged only on a change; the last toggle on in a group without allowSwitchOff stays on.
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (value == _isOn || (!value && group != null && !group.allowSwitchOff && !enabledToggles.Exists(t => t != this && t != null && t.group == group && t._isOn)))
                    return;
                _isOn = value;
                if (value && group != null)
                    foreach (Toggle t in enabledToggles.ToArray())
                        if (t != this && t != null && t.group == group) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        void OnEnable() => enabledToggles.Add(this);
        void OnDisable() => enabledToggles.Remove(this);
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string _text = "";

        public string text
        {
            get => _text;
            set
            {
                value = value ?? "";
                if (value == _text) return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
