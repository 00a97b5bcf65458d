// Stand-in for the Unity 4 engine: SphereCollider (a sphere, kept as the box around it).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds { get { return WorldBox(center, Vector3.one * (radius * 2)); } }
    }
}
