// Stand-in for the Unity 4 engine: YieldInstruction (base of what a coroutine may wait for).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
