/*
 * Applies touch gestures, as read by a DetectTouchMovement, to one child transform: a pinch scales
 * it within a range, a twist turns it about its own up axis, and a drag moves it to the detector's
 * world point on the parent's floor. Manipulation stays idle until ToggleManupulation supplies a
 * child, which also becomes the detector's active object, so both point at the same transform.
 * Drags, ReposePosition and the static FindPointOnPlane all keep the result within a set distance
 * of the point under the camera at floor height.
 */
using UnityEngine;

public class ObjectManipulationController : MonoBehaviour
{
    [SerializeField]
    private Transform _child;
    [SerializeField]
    private bool _manipulating = false;

    [SerializeField]
    private bool _scalable = true;
    public bool Scalable
    {
        set { _scalable = value; }
    }
    [SerializeField]
    private bool _draggable = true;
    public bool Draggable
    {
        set { _draggable = value; }
    }
    [SerializeField]
    private bool _rotatable = true;
    public bool Rotatable
    {
        set { _rotatable = value; }
    }
    [SerializeField]
    private Vector2 _minMaxScale = new Vector2(0.5f, 2.0f);
    [SerializeField]
    private float _maxDistance = 10.0f;
    public float MaxDistance
    {
        get { return _maxDistance; }
    }

    /// <summary>
    /// Kept for the component's lifetime; the toggles below only swap its active object.
    /// </summary>
    private DetectTouchMovement _detector = new DetectTouchMovement();

    public void ToggleManupulation(bool start)
    {
        if (start)
        {
            // With no children the previous _child is kept, so manipulation starts only if one was
            // set before.
            if (transform.childCount > 0)
            {
                _child = transform.GetChild(0);
            }
            _manipulating = _child != null;

            _detector.ActiveObject = _child;
        }
        else
        {
            _child = null;
            _manipulating = false;

            _detector.ActiveObject = null;
        }
    }

    public void ToggleManupulation(Transform child)
    {
        // A null child switches manipulation off, exactly as ToggleManupulation(false) does.
        if (child != null)
        {
            _child = child;
            _manipulating = true;

            _detector.ActiveObject = _child;
        }
        else
        {
            _child = null;
            _manipulating = false;

            _detector.ActiveObject = null;
        }
    }

    /// <summary>
    /// Lets the detector accept its next ray. A first finger on a placed product (its ray hits one
    /// of the product's colliders) makes that product the active one; on the floor the active one stays.
    /// </summary>
    public void RayBanner()
    {
        _detector.ValidRay = true;
        RaycastHit hit;
        if (Input.touchCount == 1 && Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(0).position), out hit))
        {
            ProductObjectContainer poc = hit.collider.GetComponentInParent<ProductObjectContainer>();
            if (poc != null)
            {
                PIYRController.instance.ActiveProductObjectContainer = poc;
            }
        }
    }

    private void LateUpdate()
    {
        if (_manipulating==false || _child == null)
        {
            return;
        }

        float pinchDistance = 0.0f;
        Quaternion rot = _child.localRotation;

        // Gestures other than turning and dragging leave the child untouched this frame.
        DetectTouchMovement.Gesture gesture = (DetectTouchMovement.Gesture)_detector.Calculate();
        if (gesture == DetectTouchMovement.Gesture.turning)
        {
            if (Mathf.Abs(_detector.PinchDistanceDelta) > 0.0f && _scalable)
            {
                pinchDistance = _detector.PinchDistanceDelta;
                float oldSca = _child.localScale.y;
                // The pinch delta is added to every axis, then each axis is clamped to the range
                // in _minMaxScale, 0.5 to 2 by default.
                _child.localScale += (Vector3.one) * pinchDistance;
                _child.localScale = new Vector3(Mathf.Clamp(_child.localScale.x, _minMaxScale.x, _minMaxScale.y),
                                                  Mathf.Clamp(_child.localScale.y, _minMaxScale.x, _minMaxScale.y),
                                                  Mathf.Clamp(_child.localScale.z, _minMaxScale.x, _minMaxScale.y));

                float newSca = _child.localScale.y;
                // Local height is scaled by the same factor as the scale, so a model raised off
                // the floor keeps its relative height: scale 1 to 1.5 moves a local y of 0.2 to
                // 0.3.
                _child.localPosition = new Vector3(_child.localPosition.x, _child.localPosition.y * (newSca / oldSca), _child.localPosition.z);
            }
            if (Mathf.Abs(_detector.TurnAngleDelta) > 0.0f && _rotatable)
            {
                Vector3 rotationDeg = Vector3.zero;
                rotationDeg.y = -_detector.TurnAngleDelta;
                // Right-multiplying turns the child about its own y axis; the detector's delta is
                // negated first.
                rot *= Quaternion.Euler(rotationDeg);
                _child.localRotation = rot;
            }
        }
        else if (gesture == DetectTouchMovement.Gesture.dragging)
        {
            if (_draggable)
            {
                _child.position = _detector.WorldPosition;
                // The child is first put on the detector's world point, then flattened to local
                // height zero so it sits on the parent's floor.
                _child.localPosition = new Vector3(_child.localPosition.x, 0f, _child.localPosition.z);

                // A maximum distance of zero or less switches the limit off.
                if (_maxDistance > 0.0f)
                {
                    Vector3 zeroableCameraPos = new Vector3(Camera.main.transform.position.x, 0f, Camera.main.transform.position.z);
                    float distance = Vector3.Distance(_child.position, zeroableCameraPos);
                    if (distance > _maxDistance)
                    {
                        // Lerping from the camera's floor point by max over actual distance pulls
                        // the child back along the same line: at 15 units with a maximum of 10 the
                        // factor is 10/15 ≈ 0.667, leaving it 10 units away when the child is at
                        // world height zero.
                        _child.position = Vector3.Lerp(zeroableCameraPos, _child.position, _maxDistance / distance);
                        // Pulling back in world space can change local height, so it is flattened
                        // again.
                        _child.localPosition = new Vector3(_child.localPosition.x, 0f, _child.localPosition.z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Puts the model where the camera's forward ray meets the active object's own up plane, or at
    /// the world origin when there is no hit; before manipulation has started there is no model to
    /// put.
    /// </summary>
    public void ReposePosition()
    {
        if (_child == null)
        {
            return;
        }
        // Plane.Raycast fails when the ray is parallel to the plane or the plane lies behind the
        // camera, and both cases leave pos at zero.
        Vector3 pos = Vector3.zero;
        if (_detector.ActiveObject != null)
        {
            Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
            Plane plane = new Plane(_detector.ActiveObject.up, _detector.ActiveObject.position);
            float enter;
            if (plane.Raycast(ray, out enter))
            {
                pos = ray.GetPoint(enter);
            }
        }

        _child.position = pos;
        _child.localPosition = new Vector3(_child.localPosition.x, 0f, _child.localPosition.z);

        // Same distance cap as a drag, so a model put far along a shallow camera ray is pulled
        // back toward the viewer.
        if (_maxDistance > 0.0f)
        {
            Vector3 zeroableCameraPos = new Vector3(Camera.main.transform.position.x, 0f, Camera.main.transform.position.z);
            float distance = Vector3.Distance(_child.position, zeroableCameraPos);
            if (distance > _maxDistance)
            {
                _child.position = Vector3.Lerp(zeroableCameraPos, _child.position, _maxDistance / distance);
                _child.localPosition = new Vector3(_child.localPosition.x, 0f, _child.localPosition.z);
            }
        }
    }

    // The floor is at world height zero, as the distance checks above take it; a ray that misses
    // it gives the world origin, as in ReposePosition.
    public static Vector3 FindPointOnPlane(float maxDistance)
    {
        Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
        float enter;
        Vector3 pos = new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter) ? ray.GetPoint(enter) : Vector3.zero;
        Vector3 zeroableCameraPos = new Vector3(Camera.main.transform.position.x, 0f, Camera.main.transform.position.z);
        float distance = Vector3.Distance(pos, zeroableCameraPos);
        // Unlike the instance methods this flattens no local height, since it returns a world
        // point rather than moving a transform.
        return (maxDistance > 0.0f && distance > maxDistance) ? Vector3.Lerp(zeroableCameraPos, pos, maxDistance / distance) : pos;
    }
}
