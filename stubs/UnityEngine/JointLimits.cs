// Stand-in for the Unity 4 engine: JointLimits (a hinge's angle range).
namespace UnityEngine
{
    public struct JointLimits
    {
        public float min { get; set; }
        public float max { get; set; }
    }
}
