// Stand-in for the Unity 4 engine: SerializeField (a private field the serializer keeps and Instantiate copies).
namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute
    {
    }
}
