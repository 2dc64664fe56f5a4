// Stand-in for UnityEngine's Collision and ContactPoint (Unity engine API).
using System.Collections;

namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    /// <summary>What a collision message tells its receiver about the other side.</summary>
    public class Collision : IEnumerable
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }

        public IEnumerator GetEnumerator()
        {
            return contacts.GetEnumerator();
        }
    }
}
