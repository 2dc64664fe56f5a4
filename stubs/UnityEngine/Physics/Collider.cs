// Stand-in for UnityEngine's Collider and BoxCollider (Unity engine API), boxes only.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The nearest Rigidbody on this object or a parent, as in Unity.</summary>
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        /// <summary>
        /// The world axis-aligned box: the local box scaled by lossyScale and turned by the object's
        /// rotation; exact for turns by multiples of 90 degrees, the enclosing box otherwise.
        /// </summary>
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            Quaternion rotation = t.rotation;
            Vector3 center = t.position + rotation * Vector3.Scale(LocalCenter, scale);
            Vector3 half = Physics.Extents(rotation, Vector3.Scale(LocalSize, scale) * 0.5f);
            min = center - half;
            max = center + half;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }
}
