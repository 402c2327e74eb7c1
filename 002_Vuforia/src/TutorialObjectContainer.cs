/*
 * A placed tutorial product that, on top of the base behavior, checks each frame whether it has
 * reached the current step's target. Move steps compare its position and rotate steps compare its
 * yaw. On success it snaps to the target, clears its cached target and calls
 * TutorialController.NextPhase.
 */
using UnityEngine;

public class TutorialObjectContainer : ProductObjectContainer
{
    /// <summary>
    /// Cached target. Vector3.zero means none, so the next check fetches one from GetTarget.
    /// </summary>
    public Vector3 _target = Vector3.zero;

    public override void Update()
    {
        base.Update();
        switch (TutorialController.instance.CurrentPhase)
        {
            case TutorialPhase.MoveProduct:
            case TutorialPhase.MoveSecondProduct:
                DistanceToPosition();
                break;
            case TutorialPhase.RotateProduct:
            case TutorialPhase.RotateSecondProduct:
                DistanceToRotation();
                break;
            default:
                break;
        }
    }

    public void Selectable(bool enable)
    {
        // Toggles every BoxCollider on this object and its children.
        BoxCollider[] colliders = GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider b in colliders)
        {
            b.enabled = enable;
        }
    }

    private void DistanceToPosition()
    {
        if (_target == Vector3.zero) _target = TutorialController.instance.GetTarget();
        float distance = Vector3.Distance(transform.localPosition, _target);
        // Within 1 unit the product snaps exactly onto the target, and clearing _target lets the
        // next step fetch its own.
        if (distance < 1f)
        {
            transform.localPosition = _target;
            _target = Vector3.zero;
            TutorialController.instance.NextPhase();
        }
    }

    private void DistanceToRotation()
    {
        if (_target == Vector3.zero) _target = TutorialController.instance.GetTarget();
        // Only yaw is compared, the short way round. For example, a y of 370 becomes 10 and matches
        // a target of 30, since 20 is under 36; so does a y of 350 against a target of 10.
        float distance = Mathf.Abs((transform.localEulerAngles.y % 360f) - _target.y);
        distance = Mathf.Min(distance, 360f - distance);
        if (distance < 36f)
        {
            // The whole rotation, x and z included, is set to the target.
            transform.localEulerAngles = _target;
            _target = Vector3.zero;
            TutorialController.instance.NextPhase();
        }
    }
}
