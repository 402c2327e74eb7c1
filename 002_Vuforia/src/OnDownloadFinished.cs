/*
 * A serializable parameterless UnityEvent type, so instances serialize with their owners.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class OnDownloadFinished : UnityEvent {}
