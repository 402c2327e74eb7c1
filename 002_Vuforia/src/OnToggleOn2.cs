/*
 * Polls the Toggle each frame and raises the parameterless onValueChanged on every change in
 * either direction. Start seeds the tracked state from the toggle, so its starting value never
 * fires the event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Toggle))]
public class OnToggleOn2 : MonoBehaviour
{
    [System.Serializable]
    public class OnValueChanged : UnityEvent { }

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
        // Read once so both branches compare against the same value.
        bool isOn = this.gameObject.GetComponent<Toggle>().isOn;
        if (!on && isOn)
        {
            on = !on;
            onValueChanged.Invoke();
        }
        else if (on && !isOn)
        {
            on = !on;
            onValueChanged.Invoke();
        }
    }

    void Ping()
    { }
}
