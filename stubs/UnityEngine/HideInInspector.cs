// Stand-in for the Unity 4 engine: HideInInspector (editor hint only).
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class HideInInspector : System.Attribute
    {
    }
}
