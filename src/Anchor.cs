using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialisable snapshot of an anchor's start position, fixed flag and instance id.
/// </summary>
public class AnchorData
{
    public float X, Y;
    public bool IsFixed;
    public int Id;

    public AnchorData()
    {
        X = 0;
        Y = 0;
        IsFixed = false;
        Id = 0;
    }

    public AnchorData(Anchor anchor)
    {
        X = anchor.startX;
        Y = anchor.startY;
        IsFixed = anchor.IsFixed;
        // The id of the GameObject, which JointData uses to name the joint's anchors.
        Id = anchor.gameObject.GetInstanceID();
    }

    public override string ToString()
    {
        // Colon-separated as "x:y:fixed(0/1):id", e.g. "1.5:2:0:-1234".
        return (X + ":" + Y + ":" + (IsFixed ? 1 : 0) + ":" + Id);
    }
}

/// <summary>
/// A joint point of the vehicle. Wheels, rockets and joints are fastened to anchors.
/// </summary>
public class Anchor : MonoBehaviour
{
    // the place where it was built
    public float startX;
    public float startY;
    // the anchors on the robot, which Clear keeps
    public bool IsFixed;

    // direction (degrees) from this anchor to each body it follows, taken when the run starts
    private Dictionary<Transform, float> _startAngles = new Dictionary<Transform, float>();

    /// <summary>
    /// Shadow (preview) anchors are built without a collider, so this tells them apart.
    /// </summary>
    public bool IsShadow { get { return GetComponent<Collider2D>() == null; } }

    public void ReturnPosition()
    {
        var body = GetComponent<Rigidbody2D>();
        body.position = new Vector2(startX, startY);
        // Freezes the body at its start point until the run starts.
        body.constraints = RigidbodyConstraints2D.FreezeAll;
        // The last run's directions are forgotten, as their anchors may be deleted before the next.
        _startAngles.Clear();
    }

    public void CalculateStartRotations(BuildingHandler handler)
    {
        _startAngles.Clear();
        foreach (var joint in handler.AllJoints)
        {
            if (joint.a == gameObject)
            {
                _startAngles[joint.b.transform] = AngleTo(joint.b.transform);
            }
            else if (joint.b == gameObject)
            {
                _startAngles[joint.a.transform] = AngleTo(joint.a.transform);
            }
        }
        // An anchor with no joints follows the body it is hinged to (the robot, for fixed anchors).
        var hinge = GetComponent<HingeJoint2D>();
        if (_startAngles.Count == 0 && hinge != null)
        {
            _startAngles[hinge.connectedBody.transform] = AngleTo(hinge.connectedBody.transform);
        }
    }

    // how far, in degrees, the directions have turned since the run started
    public float GetCurrentRotation()
    {
        if (_startAngles.Count == 0)
            return 0;

        // Each difference is wrapped to -180..180 before the average, so turning past 180 does
        // not flip the result.
        float sum = 0;
        foreach (var start in _startAngles)
        {
            sum += Mathf.DeltaAngle(start.Value, AngleTo(start.Key));
        }
        return sum / _startAngles.Count;
    }

    private float AngleTo(Transform target)
    {
        var direction = target.position - transform.position;
        return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
    }
}
