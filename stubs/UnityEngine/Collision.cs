// Stand-in for the Unity engine (not the engine): what queries and contacts report (RaycastHit, Collision, ContactPoint).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                return body != null ? body.transform : collider != null ? collider.transform : null;
            }
        }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
        public Vector3 point { get; }
        public Vector3 normal { get; }
    }

    public class Collision
    {
        readonly ContactPoint[] contactPoints;

        internal Collision(Collider other, ContactPoint[] contacts) { collider = other; contactPoints = contacts; rigidbody = other.attachedRigidbody; }

        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public ContactPoint GetContact(int index) => contactPoints[index];
    }
}
