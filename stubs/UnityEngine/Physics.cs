// A stand-in for the Unity engine: 2D physics components that hold their settings. There is no
// simulation; a body's position and rotation are its transform's, and contacts come from the host.
using System;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = FreezePositionX | FreezePositionY,
        FreezeAll = FreezePosition | FreezeRotation
    }

    public class Rigidbody2D : Component
    {
        public float mass { get; set; } = 1;
        public Vector2 velocity { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, value); }
        }

        /// <summary>A push over one physics step changes the velocity.</summary>
        public void AddForce(Vector2 force)
        {
            // The velocity changes at once here, while in Unity the force waits for the next
            // physics step, so velocity read right after the call is unchanged.
            velocity += force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public bool isTrigger { get; set; }
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class PolygonCollider2D : Collider2D
    {
        private Vector2[][] _paths = new Vector2[0][];

        /// <summary>
        /// Kept apart from the paths here, while in Unity points is path 0 and setting either one
        /// changes the other.
        /// </summary>
        public Vector2[] points { get; set; }

        public int pathCount
        {
            get { return _paths.Length; }
            set { Array.Resize(ref _paths, value); }
        }

        public void SetPath(int index, Vector2[] path)
        {
            _paths[index] = path;
        }
    }

    /// <summary>A contact that the host reports on behalf of the physics engine.</summary>
    public class Collision2D
    {
        public Collision2D(GameObject other, Vector2 relativeVelocity)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
        }

        public GameObject gameObject { get; private set; }
        public Vector2 relativeVelocity { get; private set; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 connectedAnchor { get; set; }
    }

    public struct JointMotor2D
    {
        public float maxMotorTorque { get; set; }
        public float motorSpeed { get; set; }
    }

    public struct JointAngleLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public bool useMotor { get; set; }
        public JointMotor2D motor { get; set; }
        public bool useLimits { get; set; }
        public JointAngleLimits2D limits { get; set; }
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        public bool autoConfigureDistance { get; set; } = true;
        public float distance { get; set; }
    }

    public class SpringJoint2D : AnchoredJoint2D
    {
        public bool autoConfigureDistance { get; set; } = true;
        public float distance { get; set; }
    }
}
