/*
 * A serializable int-argument UnityEvent, so listeners can be wired in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class OnIndexChangedEvent : UnityEvent<int> {

}
