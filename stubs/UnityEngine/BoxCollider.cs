// Stand-in for the Unity 4 engine: BoxCollider (a box given by centre and size on its transform).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return WorldBox(center, size); } }
    }
}
