// Stand-in for the Unity 4 engine: Physics (plain step: bodies move by velocity, joints by their drives; trigger messages; ray casts against boxes).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add(new KeyValuePair<Collider, Collider>(a, b));
                ignored.Add(new KeyValuePair<Collider, Collider>(b, a));
            }
            else
            {
                ignored.Remove(new KeyValuePair<Collider, Collider>(a, b));
                ignored.Remove(new KeyValuePair<Collider, Collider>(b, a));
            }
        }

        static IEnumerable<T> Live<T>() where T : Component
        {
            return Host.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());
        }

        static List<Collider> Colliders() { return Live<Collider>().Where(c => c.enabled).ToList(); }

        internal static void Step(float dt)
        {
            foreach (var joint in Live<Joint>().ToList())
                joint.Step(dt);
            // Bodies under another body are carried by its transform; only joints move them, save a slider's own body.
            foreach (var body in Live<Rigidbody>().ToList())
                if (!body.isKinematic && (body.transform.parent == null || body.transform.parent.GetComponentInParent<Rigidbody>() == null || body.GetComponent<ConfigurableJoint>() != null))
                    body.Step(dt);
            UpdateTriggers();
        }

        static void UpdateTriggers()
        {
            var colliders = Colliders();
            // Each collider's body and bounds once per step, not once per pair.
            var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var boxes = colliders.ToDictionary(c => c, c => c.bounds);
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            // Overlap is judged only by the world-axis bounds boxes, so a rotated box, sphere or
            // capsule can count as touching well outside its real shape, unlike Unity, which tests
            // the colliders' actual shapes.
            foreach (var trigger in colliders.Where(c => c.isTrigger))
                foreach (var other in colliders)
                {
                    if (other == trigger || (other.isTrigger && other.id < trigger.id)) continue;
                    var pair = new KeyValuePair<Collider, Collider>(trigger, other);
                    Rigidbody ra = bodies[trigger], rb = bodies[other];
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || ignored.Contains(pair)) continue;
                    if (boxes[trigger].Intersects(boxes[other])) now.Add(pair);
                }
            // Only OnTriggerEnter and OnTriggerExit are sent, so a script waiting for
            // OnTriggerStay is never called here, unlike Unity, which sends it every physics step
            // while the pair overlaps. Non-trigger colliders also get no OnCollision messages at
            // all.
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
                Notify(pair, "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Key && p.Value && p.Key.enabled && p.Value.enabled).ToList())
                Notify(pair, "OnTriggerExit");
            touching = now;
        }

        static void Notify(KeyValuePair<Collider, Collider> pair, string message)
        {
            Send(pair.Key, pair.Value, message);
            Send(pair.Value, pair.Key, message);
        }

        /// <summary>The message goes to the collider's object and, when that differs, to its rigidbody's object.</summary>
        static void Send(Collider receiver, Collider other, string message)
        {
            if (!receiver || !other) return;
            receiver.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            var body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject)
                body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Slab test; a ray starting inside a box does not hit it, as in the engine.</summary>
        internal static bool RayBox(Ray ray, Bounds b, out float distance)
        {
            distance = 0;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            if (tmax < tmin || tmin < 0) return false;
            distance = tmin;
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (var c in Colliders())
            {
                RaycastHit hit;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
            {
                RaycastHit hit;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
            }
            return hits.ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);
        }
    }
}
