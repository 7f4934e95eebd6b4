// A stand-in for the Unity engine: transforms in a 2D world (rotation about z moves children),
// and the RectTransform that UI objects have.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localEulerAngles = other.localEulerAngles;
            localScale = other.localScale;
            _parent = other._parent;
            if (_parent != null)
            {
                _parent.children[_parent.children.IndexOf(other)] = this;
            }
            children.AddRange(other.children);
            children.ForEach(c => c._parent = this);
        }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                // The world position and rotation stay, as with Unity's default.
                var position = this.position;
                var angles = eulerAngles;
                // localScale is kept as it is, so under a scaled parent the world scale changes,
                // while Unity also adjusts the local scale to keep the world scale.
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
                this.position = position;
                eulerAngles = angles;
            }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (_parent == null)
                {
                    return localScale;
                }
                var p = _parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 eulerAngles
        {
            // Angles add axis by axis, which agrees with Unity only for turns about z alone; Unity
            // composes rotations and wraps the result into 0 to 360, while sums here can leave
            // that range.
            get { return _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }

        public Vector3 position
        {
            get
            {
                if (_parent == null)
                {
                    return localPosition;
                }
                var s = _parent.lossyScale;
                return _parent.position + RotateZ(new Vector3(localPosition.x * s.x, localPosition.y * s.y, localPosition.z * s.z), _parent.eulerAngles.z);
            }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                var s = _parent.lossyScale;
                var p = RotateZ(value - _parent.position, -_parent.eulerAngles.z);
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        /// <summary>Turns the transform about an axis through a point, moving its position.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var k = axis.normalized;
            var v = position - point;
            float rad = angle * Mathf.Deg2Rad;
            // Rodrigues' rotation of the offset about the axis.
            var rotated = v * Mathf.Cos(rad) + Vector3.Cross(k, v) * Mathf.Sin(rad) + k * (Vector3.Dot(k, v) * (1 - Mathf.Cos(rad)));
            position = point + rotated;
            eulerAngles = eulerAngles + k * angle;
        }

        private static Vector3 RotateZ(Vector3 v, float degrees)
        {
            float rad = degrees * Mathf.Deg2Rad;
            float c = Mathf.Cos(rad);
            float s = Mathf.Sin(rad);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        /// <summary>The size in pixels that SetSizeWithCurrentAnchors gave.</summary>
        public Vector2 sizeDelta { get; set; }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }
}
