// Stand-in for the Unity 4 engine: ConfigurableJoint (a slider along its axis, driven at a set speed in Velocity mode).
namespace UnityEngine
{
    public class ConfigurableJoint : Joint
    {
        public JointDrive xDrive;
        public Vector3 targetVelocity;

        internal override void Step(float dt)
        {
            var body = GetComponent<Rigidbody>();
            if (body == null || body.isKinematic) return;
            var worldAxis = transform.TransformDirection(axis.normalized);
            if (xDrive.mode == JointDriveMode.Velocity && xDrive.maximumForce > 0)
                body.velocity = worldAxis * targetVelocity.x;
            else
                body.velocity = worldAxis * Vector3.Dot(body.velocity, worldAxis);
            body.angularVelocity = Vector3.zero;
        }
    }
}
