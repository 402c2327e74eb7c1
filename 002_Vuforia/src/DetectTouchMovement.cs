using UnityEngine;

/// <summary>
/// Two fingers turn and pinch; one finger drags the active object over its floor plane.
/// </summary>
public class DetectTouchMovement
{
    public enum Gesture
    {
        none,
        turning,
        dragging
    }

    public Transform ActiveObject { get; set; }

    // Set by ObjectManipulationController.RayBanner: the touch's rays count until all fingers are up.
    public bool ValidRay { get; set; }

    // Change of the two fingers' distance since the last frame, in screen widths.
    public float PinchDistanceDelta { get; private set; }

    // Counter-clockwise turn of the line between the two fingers since the last frame, in degrees.
    public float TurnAngleDelta { get; private set; }

    public Vector3 WorldPosition { get; private set; }

    private int _lastFingerA = -1;
    private int _lastFingerB = -1;
    private Vector2 _lastPositionA;
    private Vector2 _lastPositionB;

    // A Gesture as an int; once a frame.
    public int Calculate()
    {
        PinchDistanceDelta = 0.0f;
        TurnAngleDelta = 0.0f;

        if (Input.touchCount == 0)
        {
            ValidRay = false;
        }

        if (Input.touchCount != 2)
        {
            _lastFingerA = _lastFingerB = -1;
        }

        if (Input.touchCount == 2)
        {
            Touch a = Input.GetTouch(0);
            Touch b = Input.GetTouch(1);
            // Deltas need the same two fingers in the last frame; a new pair starts from zero.
            if (a.fingerId == _lastFingerA && b.fingerId == _lastFingerB)
            {
                float lastDistance = (_lastPositionB - _lastPositionA).magnitude;
                float distance = (b.position - a.position).magnitude;
                PinchDistanceDelta = (distance - lastDistance) / Screen.width;

                TurnAngleDelta = Angle(b.position - a.position) - Angle(_lastPositionB - _lastPositionA);
                if (TurnAngleDelta > 180.0f)
                {
                    TurnAngleDelta -= 360.0f;
                }
                else if (TurnAngleDelta < -180.0f)
                {
                    TurnAngleDelta += 360.0f;
                }
            }
            _lastFingerA = a.fingerId;
            _lastFingerB = b.fingerId;
            _lastPositionA = a.position;
            _lastPositionB = b.position;
            return (int)Gesture.turning;
        }

        if (Input.touchCount == 1 && ValidRay && ActiveObject != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            // The plane the object stands on, as ObjectManipulationController.ReposePosition takes it.
            Plane plane = new Plane(ActiveObject.up, ActiveObject.position);
            float enter;
            if (plane.Raycast(ray, out enter))
            {
                WorldPosition = ray.GetPoint(enter);
                return (int)Gesture.dragging;
            }
        }

        return (int)Gesture.none;
    }

    private static float Angle(Vector2 v)
    {
        return Mathf.Atan2(v.y, v.x) * 180.0f / Mathf.PI;
    }
}
