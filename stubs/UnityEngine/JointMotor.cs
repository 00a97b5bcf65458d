// Stand-in for the Unity 4 engine: JointMotor (a hinge motor's target speed and force).
namespace UnityEngine
{
    public struct JointMotor
    {
        public float targetVelocity { get; set; }
        public float force { get; set; }
        public bool freeSpin { get; set; }
    }
}
