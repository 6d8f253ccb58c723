// Stand-in for Unity's physics (UnityEngine) and navigation (UnityEngine.AI): not Unity itself.
// Axis-aligned boxes around their objects' world positions, trigger and collision messages
// between overlapping boxes, ray and line casts, and agents that walk straight to their goal.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Unlike Unity's BoxCollider, this box ignores any center offset, rotation and scale: it
        /// is always exactly size wide, centred on the object's position and aligned to the world
        /// axes.
        /// </summary>
        internal Vector3 Min => transform.position - size * 0.5f;
        internal Vector3 Max => transform.position + size * 0.5f;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider, BoxCollider)> pairs = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Live() =>
            EngineHost.SceneObjects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList();

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax) =>
            amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;

        /// <summary>Moves the agents, then sends enter messages for new overlaps and exit messages for ended ones.</summary>
        internal static void Step()
        {
            foreach (var go in EngineHost.SceneObjects)
                if (go.activeInHierarchy && go.GetComponent<AI.NavMeshAgent>() is AI.NavMeshAgent agent && agent.enabled) agent.Walk();
            var live = Live();
            var min = live.Select(c => c.Min).ToArray();
            var max = live.Select(c => c.Max).ToArray();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].gameObject != live[j].gameObject && Overlap(min[i], max[i], min[j], max[j])) now.Add((live[i], live[j]));
            // Unlike Unity, no Rigidbody is needed for these messages, and no Stay messages and no
            // OnCollisionExit are ever sent.
            foreach (var (a, b) in pairs.Except(now).ToList())
            {
                pairs.Remove((a, b));
                if (a.isTrigger || b.isTrigger) Message(a, b, "OnTriggerExit");
            }
            foreach (var (a, b) in now)
            {
                if (!pairs.Add((a, b))) continue;
                if (a.isTrigger || b.isTrigger) Message(a, b, "OnTriggerEnter");
                else
                {
                    if (a) Engine.SendToObject(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                    if (b) Engine.SendToObject(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                }
            }
        }

        static void Message(BoxCollider a, BoxCollider b, string message)
        {
            if (a) Engine.SendToObject(a.gameObject, message, b);
            if (b) Engine.SendToObject(b.gameObject, message, a);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            bool any = false;
            foreach (var c in Live())
            {
                // Triggers are never hit here, while Unity's default settings let raycasts hit
                // them.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Slab(ray, c, out float dist, out Vector3 normal) && dist <= maxDistance && dist < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * dist, normal = normal, distance = dist, collider = c };
                    any = true;
                }
            }
            return any;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) =>
            Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);

        /// <summary>Where a ray first enters a box, and the face it enters through.</summary>
        static bool Slab(Ray ray, BoxCollider box, out float dist, out Vector3 normal)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            Vector3 mn = box.Min, mx = box.Max;
            float[] lo = { mn.x, mn.y, mn.z }, hi = { mx.x, mx.y, mx.z };
            float tmin = 0f, tmax = float.MaxValue;
            int axis = -1;
            dist = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            // A ray that starts inside a box hits it at distance 0 with a zero normal; Unity does
            // not report colliders that the ray starts inside.
            dist = tmin;
            if (axis >= 0)
            {
                float[] n = new float[3];
                n[axis] = d[axis] > 0 ? -1f : 1f;
                normal = new Vector3(n[0], n[1], n[2]);
            }
            return true;
        }
    }

    namespace AI
    {
        /// <summary>Walks its object in a straight line to the destination at its speed; Stop halts it.</summary>
        public class NavMeshAgent : Behaviour
        {
            Vector3 goal;
            bool walking;
            public float speed = 3.5f;
            /// <summary>
            /// Walk never updates velocity, unlike Unity's agent, where it reflects the movement.
            /// </summary>
            public Vector3 velocity;

            public Vector3 destination
            {
                get => goal;
                set { goal = value; walking = true; }
            }
            public Vector3 steeringTarget => goal;
            public void Stop() { walking = false; }

            internal void Walk()
            {
                if (!walking) return;
                Vector3 to = goal - transform.position;
                float step = speed * Time.deltaTime;
                transform.position = to.magnitude <= step ? goal : transform.position + to.normalized * step;
            }
        }
    }
}
