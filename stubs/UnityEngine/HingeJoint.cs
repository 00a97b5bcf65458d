// Stand-in for the Unity 4 engine: HingeJoint (turns its body about its axis; the motor drives it at a set speed).
namespace UnityEngine
{
    public class HingeJoint : Joint
    {
        public bool useMotor;
        public JointMotor motor;
        public bool useLimits;
        public JointLimits limits;

        Quaternion restLocalRotation = Quaternion.identity;
        float angularSpeed;

        /// <summary>Signed degrees about the axis from the pose the joint had when it was added.</summary>
        public float angle
        {
            get
            {
                var q = Quaternion.Inverse(restLocalRotation) * transform.localRotation;
                var a = axis.normalized;
                float twist = 2 * Mathf.Atan2(q.x * a.x + q.y * a.y + q.z * a.z, q.w) * Mathf.Rad2Deg;
                return Mathf.DeltaAngle(0, twist);
            }
        }

        /// <summary>Degrees per second over the last physics step.</summary>
        public float velocity { get { return angularSpeed; } }

        internal override void Added()
        {
            restLocalRotation = transform.localRotation;
        }

        internal override void Step(float dt)
        {
            float before = angle;
            var body = GetComponent<Rigidbody>();
            if (useMotor && motor.force > 0 && (body == null || !body.isKinematic) && motor.targetVelocity != 0)
            {
                float turn = motor.targetVelocity * dt;
                if (useLimits)
                    turn = Mathf.Clamp(angle + turn, limits.min, limits.max) - angle;
                var worldAxis = transform.TransformDirection(axis);
                transform.RotateAround(transform.TransformPoint(anchor), worldAxis, turn);
            }
            angularSpeed = Mathf.DeltaAngle(before, angle) / dt;
        }
    }
}
