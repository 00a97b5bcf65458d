// Stand-in for the Unity 4 engine: JointDrive (how a configurable joint is driven).
namespace UnityEngine
{
    public struct JointDrive
    {
        public JointDriveMode mode { get; set; }
        public float positionSpring { get; set; }
        public float positionDamper { get; set; }
        public float maximumForce { get; set; }
    }
}
