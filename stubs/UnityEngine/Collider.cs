// Stand-in for the Unity 4 engine: Collider (a box in world space for triggers and ray casts).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public abstract Bounds bounds { get; }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t;
            // This stub tests the ray against the world bounds box, unlike Unity, which tests the
            // collider's real shape, so rotated or round colliders are hit over a larger area.
            if (!Physics.RayBox(ray, bounds, out t) || t > maxDistance) return false;
            hitInfo.distance = t;
            hitInfo.point = ray.GetPoint(t);
            hitInfo.collider = this;
            return true;
        }

        /// <summary>World bounds of a local box (centre, size) under this collider's transform.</summary>
        protected Bounds WorldBox(Vector3 center, Vector3 size)
        {
            var t = transform;
            var s = Vector3.Scale(size, t.lossyScale) * 0.5f;
            var r = t.rotation;
            Vector3 ax = r * new Vector3(s.x, 0, 0), ay = r * new Vector3(0, s.y, 0), az = r * new Vector3(0, 0, s.z);
            var extents = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(t.TransformPoint(center), extents * 2);
        }
    }
}
