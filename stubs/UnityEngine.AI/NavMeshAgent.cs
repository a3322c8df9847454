// Stand-in for the Unity engine (not the engine): a nav-mesh agent that walks straight at its destination; no mesh is baked.
namespace UnityEngine.AI
{
    // The ground is taken as the nav mesh: the agent moves and measures on its own height (x and z only).
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool stopped;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; private set; }
        public bool isStopped
        {
            get => Active("isStopped") && stopped;
            set { if (Active("isStopped")) stopped = value; }
        }
        public float remainingDistance => Active("GetRemainingDistance") && hasPath ? Offset().magnitude : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!Active("SetDestination")) return false;
            this.target = target;
            hasPath = true;
            return true;
        }

        bool Active(string member)
        {
            if (isActiveAndEnabled) return true;
            Debug.LogError("\"" + member + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }
        Vector3 Offset()
        {
            Vector3 d = target - transform.position;
            return new Vector3(d.x, 0f, d.z);
        }

        internal override void EngineDisable() { hasPath = false; velocity = Vector3.zero; }
        internal override void EngineUpdate()
        {
            velocity = Vector3.zero;
            if (!hasPath || stopped) return;
            Vector3 offset = Offset();
            float distance = offset.magnitude, dt = Time.deltaTime;
            if (distance <= stoppingDistance || distance < 1e-5f || dt <= 0) return;
            Vector3 step = offset * (Mathf.Min(speed * dt, distance) / distance);
            transform.position += step;
            velocity = step / dt;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(offset);
        }
    }
}
