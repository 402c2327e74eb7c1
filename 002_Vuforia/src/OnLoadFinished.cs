/*
 * A UnityEvent carrying one bool. WebAPI raises it with the result of the load.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnLoadFinished : UnityEvent<bool> {}
