// Stand-in for the Unity engine (not the engine): Rigidbody, moved by gravity, forces and drag in each fixed step.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        Vector3 acceleration, velocityChange; // applied and cleared by the next fixed step, as the engine does

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public bool freezeRotation { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / mass; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocityChange += force / mass; break;
                case ForceMode.VelocityChange: velocityChange += force; break;
            }
        }

        // Rotation is not simulated, so only the linear part of a force at a point acts.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => AddForce(force, mode);

        internal void Integrate(float dt)
        {
            Vector3 v = velocity + velocityChange + acceleration * dt;
            acceleration = velocityChange = Vector3.zero;
            if (isKinematic) return;
            if (useGravity) v += Physics.gravity * dt;
            velocity = v * (1f / (1f + drag * dt));
            transform.position += velocity * dt;
            if (!freezeRotation && angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }
}
