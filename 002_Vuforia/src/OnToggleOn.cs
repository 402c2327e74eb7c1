/*
 * Polls the Toggle each frame and raises onValueChanged with true only when it goes from off to
 * on; turning it off just updates the tracked state. Start seeds that state, so a toggle already
 * on at start does not fire.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Toggle))]
public class OnToggleOn : MonoBehaviour
{
    [System.Serializable]
    public class OnValueChanged : UnityEvent<bool> {}

    public OnValueChanged onValueChanged;
    private bool on = false;

    void Start()
    {
        if (onValueChanged == null)
            onValueChanged = new OnValueChanged();

        on = this.gameObject.GetComponent<Toggle>().isOn;
    }

    void Update()
    {
        if (!on && this.gameObject.GetComponent<Toggle>().isOn)
        {
            on = !on;
            onValueChanged.Invoke(this.gameObject.GetComponent<Toggle>().isOn);
        }
        else if (on && !this.gameObject.GetComponent<Toggle>().isOn)
        {
            on = !on;
        }
    }

    void Ping(bool b)
    { }
}
