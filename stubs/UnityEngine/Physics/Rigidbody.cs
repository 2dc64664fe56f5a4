// Stand-in for UnityEngine's Rigidbody, ForceMode and RigidbodyConstraints (Unity engine API), plain physics.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    /// <summary>
    /// A body that Physics.Simulate moves by its velocity each fixed step. Kinematic bodies are moved
    /// by scripts only. Gravity applies when useGravity is on and the body is not kinematic; frozen
    /// position axes neither move nor keep velocity, so a puck frozen in Y stays on the table.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        // Forces added since the last step, as a velocity change per second and an instant one.
        internal Vector3 pendingAcceleration, pendingVelocityChange;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocityChange += force / mass; break;
                default: pendingVelocityChange += force; break;
            }
        }

        internal bool Frozen(int axis)
        {
            return ((int)constraints & (2 << axis)) != 0;
        }

        // Applies forces and gravity, clears frozen axes and moves the body by one step.
        internal void Step(float step)
        {
            velocity += pendingAcceleration * step + pendingVelocityChange;
            pendingAcceleration = pendingVelocityChange = Vector3.zero;
            if (useGravity) velocity += Physics.gravity * step;
            for (int axis = 0; axis < 3; axis++)
                if (Frozen(axis)) velocity[axis] = 0f;
            transform.position += velocity * step;
        }
    }
}
