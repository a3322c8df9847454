// Stand-in for the Unity engine (not the engine): physics queries and the fixed-step simulation, all on axis-aligned boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        const float Skin = 0.01f; // a gap this small still counts as touching

        class Pair { public Collider a, b; public bool trigger; }

        static readonly bool[,] ignored = new bool[32, 32];
        static Dictionary<(int, int), Pair> touching = new Dictionary<(int, int), Pair>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static void Reset()
        {
            System.Array.Clear(ignored, 0, ignored.Length);
            touching = new Dictionary<(int, int), Pair>();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) { Debug.LogError("Layer numbers must be between 0 and 31."); return; }
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        // Queries

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Nearest(Cast(origin, direction, 0f, maxDistance, layerMask), out hitInfo);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, direction, 0f, maxDistance, layerMask).ToArray();
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
            => Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
        // The sphere is swept as a ray against boxes grown by its radius.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Nearest(Cast(origin, direction, radius, maxDistance, layerMask), out hitInfo);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
            => LiveColliders(layerMask).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => OverlapSphere(position, radius, layerMask).Length > 0;
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
        {
            // The orientation argument is ignored: the box is always axis-aligned here, while
            // Unity rotates it.
            var box = new Bounds(center, halfExtents * 2f);
            return LiveColliders(layerMask).Where(c => c.bounds.Intersects(box)).ToArray();
        }

        static List<Collider> LiveColliders(int mask)
            => World.LiveObjects().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>().Where(c => c.Live)).ToList();

        static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Count > 0;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int mask)
        {
            var hits = new List<RaycastHit>();
            if (direction == Vector3.zero) return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in LiveColliders(mask))
            {
                Bounds box = c.bounds;
                box.extents += Vector3.one * radius;
                if (!RayBox(origin, dir, box, out float t, out int axis) || t > maxDistance) continue;
                Vector3 normal = Vector3.zero;
                normal[axis] = -Mathf.Sign(dir[axis]);
                Vector3 point = origin + dir * t - normal * radius;
                // As in the engine, only mesh colliders report where on the surface the hit lies.
                Vector2 uv = c is MeshCollider ? FaceCoord(c.bounds, point, axis) : Vector2.zero;
                // textureCoord is the point's position across the bounding-box face, not the
                // mesh's own UV at the hit as Unity reports.
                hits.Add(new RaycastHit { point = point, normal = normal, distance = t, collider = c, textureCoord = uv });
            }
            return hits;
        }

        // Slab test; a ray that starts inside a box does not hit it.
        static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float t, out int axis)
        {
            Vector3 min = b.min, max = b.max;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            t = 0f; axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) { near = t1; axis = i; }
                far = Mathf.Min(far, t2);
                if (near > far) return false;
            }
            if (axis < 0 || near < 0f) return false;
            t = near;
            return true;
        }

        // Where the point lies across the hit face, 0..1: x/z on a Y face, z/y on an X face, x/y on a Z face.
        static Vector2 FaceCoord(Bounds b, Vector3 p, int axis)
        {
            int u = axis == 0 ? 2 : 0, v = axis == 1 ? 2 : 1;
            return new Vector2(Fraction(b, p, u), Fraction(b, p, v));
        }
        static float Fraction(Bounds b, Vector3 p, int i) => b.size[i] > 0f ? Mathf.Clamp01((p[i] - b.min[i]) / b.size[i]) : 0f;

        // Simulation (one fixed step)

        static bool Collide(Collider a, Collider b) => !ignored[a.gameObject.layer, b.gameObject.layer];
        static bool Dynamic(Rigidbody body) => body is object && !body.isKinematic;

        internal static void Simulate(float dt)
        {
            List<Rigidbody> bodies = World.LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Rigidbody>()).Where(r => !r.destroyed).ToList();
            foreach (Rigidbody body in bodies) body.Integrate(dt);
            List<Collider> colliders = LiveColliders(AllLayers);
            Rigidbody[] owners = colliders.Select(c => c.attachedRigidbody).ToArray();
            foreach (Rigidbody body in bodies)
                if (Dynamic(body) && body.detectCollisions) PushOut(body, colliders, owners);
            SendContacts(colliders, owners);
        }

        // A body overlapping a solid collider is pushed out along the axis of least penetration; its velocity into it is zeroed.
        static void PushOut(Rigidbody body, List<Collider> colliders, Rigidbody[] owners)
        {
            // Only this body is moved, and only its velocity into the other collider is zeroed.
            // Unity's solver also moves other dynamic bodies and applies mass, friction and
            // bounciness, which play no part here.
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider own = colliders[i];
                if (!ReferenceEquals(owners[i], body) || own.isTrigger) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider other = colliders[j];
                    Rigidbody otherBody = owners[j];
                    if (other.isTrigger || ReferenceEquals(otherBody, body) || (otherBody is object && !otherBody.detectCollisions) || !Collide(own, other)) continue;
                    Bounds a = own.bounds, b = other.bounds;
                    int axis = -1;
                    float depth = float.MaxValue;
                    for (int k = 0; k < 3; k++)
                    {
                        float d = Mathf.Min(a.max[k] - b.min[k], b.max[k] - a.min[k]);
                        if (d <= 0f) { axis = -1; break; }
                        if (d < depth) { depth = d; axis = k; }
                    }
                    if (axis < 0) continue;
                    float sign = a.center[axis] < b.center[axis] ? -1f : 1f;
                    Vector3 push = Vector3.zero;
                    push[axis] = sign * depth;
                    body.transform.position += push;
                    Vector3 v = body.velocity;
                    if (v[axis] * sign < 0f) { v[axis] = 0f; body.velocity = v; }
                }
            }
        }

        // Enter/Stay/Exit per touching pair: collisions when neither is a trigger and one body is non-kinematic,
        // trigger messages when either is a trigger and one has a body. A pair that is gone (moved apart,
        // disabled, deactivated, destroyed) gets its Exit.
        static void SendContacts(List<Collider> colliders, Rigidbody[] owners)
        {
            Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
            var now = new Dictionary<(int, int), Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Rigidbody ra = owners[i];
                if (ra is null || !ra.detectCollisions) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Rigidbody rb = owners[j];
                    if (ReferenceEquals(ra, rb) || (rb is object && (j < i || !rb.detectCollisions))) continue; // pairs of two bodies once
                    Collider a = colliders[i], b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    if (!Touching(boxes[i], boxes[j]) || !Collide(a, b)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    now[(Mathf.Min(ia, ib), Mathf.Max(ia, ib))] = new Pair { a = a, b = b, trigger = trigger };
                }
            }
            Dictionary<(int, int), Pair> before = touching;
            touching = now;
            foreach (var kv in before)
                if (!now.TryGetValue(kv.Key, out Pair p) || p.trigger != kv.Value.trigger) Notify(kv.Value, "Exit");
            foreach (var kv in now)
                Notify(kv.Value, before.TryGetValue(kv.Key, out Pair p) && p.trigger == kv.Value.trigger ? "Stay" : "Enter");
        }

        static bool Touching(Bounds a, Bounds b)
        {
            a.extents += Vector3.one * Skin;
            return a.Intersects(b);
        }

        static void Notify(Pair p, string phase)
        {
            if (p.trigger)
            {
                Deliver(p.a, "OnTrigger" + phase, p.b);
                Deliver(p.b, "OnTrigger" + phase, p.a);
                return;
            }
            Deliver(p.a, "OnCollision" + phase, Describe(p.a, p.b, phase == "Exit"));
            Deliver(p.b, "OnCollision" + phase, Describe(p.b, p.a, phase == "Exit"));
        }

        // The collision as self sees it: one contact in the middle of the touching region, its normal pointing from other to self.
        static Collision Describe(Collider self, Collider other, bool exit)
        {
            if (exit) return new Collision(other, new ContactPoint[0]);
            Bounds a = self.bounds, b = other.bounds;
            Vector3 lo = Vector3.Max(a.min, b.min) - Vector3.one * Skin, hi = Vector3.Min(a.max, b.max) + Vector3.one * Skin;
            Vector3 size = hi - lo;
            int axis = size.x <= size.y && size.x <= size.z ? 0 : size.y <= size.z ? 1 : 2;
            Vector3 normal = Vector3.zero;
            normal[axis] = a.center[axis] < b.center[axis] ? -1f : 1f;
            return new Collision(other, new[] { new ContactPoint((lo + hi) * 0.5f, normal) });
        }

        // To all scripts on the collider's object, and on its body's object when that is another one.
        static void Deliver(Collider self, string message, object arg)
        {
            GameObject go = self.gameObject;
            if (go == null) return;
            SendToObject(go, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != go) SendToObject(body.gameObject, message, arg);
        }

        static void SendToObject(GameObject go, string message, object arg)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) Messages.Send(c, message, arg);
        }
    }
}
