// Stand-in for the Unity 4 engine: Joint (base of the hinge and configurable joints).
namespace UnityEngine
{
    public class Joint : Component
    {
        public Vector3 axis = Vector3.right;
        public Vector3 anchor;
        public Rigidbody connectedBody;

        internal virtual void Added() { }
        internal virtual void Step(float dt) { }
    }
}
