/*
 * Tracks screen touches, plus the left mouse button as one simulated touch, and gives each new
 * touch to the first free role whose region contains it: translation stick, then rotation stick,
 * then scene selection. Regions are read from the MoveController. Update must be called once per
 * frame; it starts, moves and ends TouchInfo records by comparing the current touches against
 * touchMap. CurrentTranslation and CurrentRotation convert a role's finger position into -1..1
 * coordinates of its region, while SceneSelectPosition reports the raw screen position. Ended
 * records are pooled and reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchMovementHelper {
	/// <summary>
	/// Per-finger record: the region the touch started in stays fixed while currentPosition follows
	/// the finger.
	/// </summary>
	private class TouchInfo {
		public RectTransform origin;
		public int fingerId;
		public Vector2 currentPosition;

		public TouchInfo(int fingerId, Vector2 position, RectTransform origin) {
			Reset(fingerId, position, origin);
		}

		public void Reset(int fingerId, Vector2 position, RectTransform origin) {
			this.origin = origin;
			this.fingerId = fingerId;
			this.currentPosition = position;
		}

		public void Update(Vector2 updatedPosition) {
			this.currentPosition = updatedPosition;
		}
	}

	/// <summary>
	/// Sentinel finger ids: -1 marks a free role and -2 the mouse-driven touch.
	/// </summary>
	const int UNKNOWN_ID = -1;
	const int MOUSESIMULATED_ID = -2;

	MoveController moveController;

	TouchInfo mouseSimulatedTouch;
	/// <summary>
	/// Maps finger id to its record. A touch that started outside every region is stored as null,
	/// so it is neither reassigned nor moved until it ends.
	/// </summary>
	Dictionary<int, TouchInfo> touchMap = new Dictionary<int, TouchInfo>();
	/// <summary>
	/// Scratch list reused each Update to find fingers that disappeared.
	/// </summary>
	List<int> lostTouchKeys = new List<int>();
	List<TouchInfo> inactiveTouchPool = new List<TouchInfo>();

	/// <summary>
	/// Each role holds at most one finger id at a time.
	/// </summary>
	int translationFingerId = UNKNOWN_ID;
	int rotationFingerId = UNKNOWN_ID;
	int selectionFingerId = UNKNOWN_ID;

	public TouchMovementHelper(MoveController moveController) {
		this.moveController = moveController;
	}

	public Vector2 CurrentTranslation {
		get {
			if (translationFingerId == UNKNOWN_ID) {
				return Vector2.zero;
			}

			TouchInfo touch;
			if (translationFingerId == MOUSESIMULATED_ID) {
				touch = mouseSimulatedTouch;
			} else {
				touchMap.TryGetValue(translationFingerId, out touch);
			}
			return NormalizeRectTransformPoint(touch.origin, touch.currentPosition);
		}
	}

	public Vector2 CurrentRotation {
		get {
			if (rotationFingerId == UNKNOWN_ID) {
				return Vector2.zero;
			}

			TouchInfo touch;
			if (rotationFingerId == MOUSESIMULATED_ID) {
				touch = mouseSimulatedTouch;
			} else {
				touchMap.TryGetValue(rotationFingerId, out touch);
			}
			return NormalizeRectTransformPoint(touch.origin, touch.currentPosition);
		}
	}

	/// <summary>
	/// Maps a screen point to -1..1 across origin's rect: dividing the local point by the size and
	/// adding the pivot gives 0..1, then multiplying by 2 and subtracting 1 rescales it. Example:
	/// width 200, pivot x 0.5 and local x 50 give 0.75, then 0.5. A null origin or a failed
	/// conversion gives zero, and points outside the rect go beyond -1..1.
	/// </summary>
	Vector2 NormalizeRectTransformPoint(RectTransform origin, Vector2 screenPos) {
		Vector2 localPoint;

		if (origin == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(
				origin, screenPos, null, out localPoint)) {
			return Vector2.zero;
		}

		localPoint.x /= origin.rect.width;
		localPoint.y /= origin.rect.height;
		localPoint += origin.pivot;
		localPoint *= 2;
		localPoint -= Vector2.one;
		return localPoint;
	}

	/// <summary>
	/// Returns false with a zero position when no finger holds the selection role.
	/// </summary>
	public bool SceneSelectPosition(out Vector2 screenPos) {
		screenPos = Vector2.zero;

		if (selectionFingerId == UNKNOWN_ID) {
			return false;
		}

		TouchInfo touch;
		if (selectionFingerId == MOUSESIMULATED_ID) {
			touch = mouseSimulatedTouch;
		} else {
			touchMap.TryGetValue(selectionFingerId, out touch);
		}
		screenPos = touch.currentPosition;
		return true;
	}

	TouchInfo TouchStart(int fingerId, Vector2 position) {
		RectTransform translationStickRegion = moveController.TranslationStickRegion;
		RectTransform rotationStickRegion = moveController.RotationStickRegion;
		RectTransform sceneTouchRegion = moveController.SceneTouchRegion;

		// A role is offered only when it is free and its region exists.
		bool canFindTranslationStick = 
			translationFingerId == UNKNOWN_ID && translationStickRegion != null;
		bool canFindRotationStick = 
			rotationFingerId == UNKNOWN_ID && rotationStickRegion != null;
		bool canFindSceneTouch = 
			selectionFingerId == UNKNOWN_ID && sceneTouchRegion != null;

		// The order sets priority: where regions overlap, the translation stick wins, then
		// rotation, then scene selection. A touch outside all free regions gets null.
		if (canFindTranslationStick &&
			RectTransformUtility.RectangleContainsScreenPoint(
				translationStickRegion, position)) {
			TouchInfo touch = ObtainTouch(fingerId, position, translationStickRegion);
			translationFingerId = fingerId;
			return touch;
		} else if (canFindRotationStick && 
			RectTransformUtility.RectangleContainsScreenPoint(
				rotationStickRegion, position)) {
			TouchInfo touch =  ObtainTouch(fingerId, position, rotationStickRegion);
			rotationFingerId = fingerId;
			return touch;
		} else if (canFindSceneTouch && 
			RectTransformUtility.RectangleContainsScreenPoint(
				sceneTouchRegion, position)) {
			TouchInfo touch =  ObtainTouch(fingerId, position, sceneTouchRegion);
			selectionFingerId = fingerId;
			return touch;
		} else {
			return null;
		}
	}

	void TouchHold(TouchInfo touch, Vector2 updatedPosition) {
		touch.Update(updatedPosition);
	}

	/// <summary>
	/// A finger holds at most one role, so clearing the first match is enough; the record then goes
	/// back to the pool.
	/// </summary>
	void TouchEnd(TouchInfo touch) {
		if (touch.fingerId == translationFingerId) {
			translationFingerId = UNKNOWN_ID;
		} else if (touch.fingerId == rotationFingerId) {
			rotationFingerId = UNKNOWN_ID;
		} else if (touch.fingerId == selectionFingerId) {
			selectionFingerId = UNKNOWN_ID;
		}
		ReturnTouch(touch);
	}

	void SimulateTouchWithMouse() {
		// A mouse press outside every region leaves mouseSimulatedTouch null, so the next press
		// tries again.
		if (mouseSimulatedTouch == null){
			if (Input.GetMouseButtonDown(0)) {
				mouseSimulatedTouch = TouchStart(MOUSESIMULATED_ID, Input.mousePosition);
			}
		} else {
			if (Input.GetMouseButton(0)) {
				TouchHold(mouseSimulatedTouch, Input.mousePosition);
			}
			if (Input.GetMouseButtonUp(0)) {
				TouchEnd(mouseSimulatedTouch);
				mouseSimulatedTouch = null; // Release reference.
			}
		}
	}

	public void Update() {
		if (Input.mousePresent) {
			SimulateTouchWithMouse();
		}

		// Assume that all touches in the map have since been lost, and remove them
		// from this list once we have seen that they are still active.
		lostTouchKeys.Clear();
		foreach (int key in touchMap.Keys) {
			lostTouchKeys.Add(key);
		}

		int touchCount = Input.touchCount;
		for (int touchIndex = 0; touchIndex < touchCount; touchIndex++) {
			Touch nextTouch = Input.GetTouch(touchIndex);
			TouchInfo touch;
			// A new finger id is registered even when TouchStart returns null, so that finger
			// cannot claim a role later in the same press.
			if (!touchMap.TryGetValue(nextTouch.fingerId, out touch)) {
				touchMap[nextTouch.fingerId] = TouchStart(nextTouch.fingerId, nextTouch.position);
			} else if (touch != null) {
				TouchHold(touch, nextTouch.position);
			}
			// Every finger still present is struck from the lost list, so whatever remains has
			// ended since the last frame.
			lostTouchKeys.Remove(nextTouch.fingerId);
		}

		// Lost fingers release their role and leave the map; null entries are simply removed.
		foreach (int lostKey in lostTouchKeys) {
			TouchInfo lostTouch;
			touchMap.TryGetValue(lostKey, out lostTouch);
			if (lostTouch != null) {
				TouchEnd(lostTouch);
			}
			touchMap.Remove(lostKey);
		}
	}

	/// <summary>
	/// Reuses the most recently returned record when one is available, otherwise allocates a new
	/// one.
	/// </summary>
	TouchInfo ObtainTouch(int fingerId, Vector2 position, RectTransform origin) {
		if (inactiveTouchPool.Count == 0) {
			return new TouchInfo(fingerId, position, origin);
		} else {
			int lastIndex = inactiveTouchPool.Count - 1;
			TouchInfo recycledTouch = inactiveTouchPool[lastIndex];
			inactiveTouchPool.RemoveAt(lastIndex);
			recycledTouch.Reset(fingerId, position, origin);
			return recycledTouch;
		}
	}

	void ReturnTouch(TouchInfo oldTouch) {
		inactiveTouchPool.Add(oldTouch);
	}
}
